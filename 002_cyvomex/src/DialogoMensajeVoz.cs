/*
 * Shows a modal dialog in which the user leaves a comment either as typed text or as a
 * hold-to-record voice message, then sends it. A press on the record image starts a WAV recording
 * and a chronometer, and a time-limit task runs alongside. The recording ends on release or when
 * the limit elapses, and the dialog then switches to a play/delete state. All recording, playback,
 * deletion and sending use the same fixed VoiceMessage.wav path on external storage. The accept
 * button sends the text if any was typed, otherwise the recorded audio as Base64, and reports the
 * result through the current CatalogoActivity.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;
using Plugin.AudioRecorder;
using System;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using CyvoMex.Utilerias.Clases;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Snackbar;
using Com.Airbnb.Lottie;

namespace CyvoMex
{
    /// <summary>
    /// Builds and drives one voice/text comment dialog; a new instance is created per dialog, and
    /// MostrarMensajeVoz must run before any other member because it creates the player, recorder
    /// and view references they use.
    /// </summary>
    public class DialogoMensajeVoz
    {
        public bool bandera;
        public TextView lblGrabando;

        /// <summary>
        /// Request code passed with PermissionsLocation when the user taps OK on the permission
        /// Snackbar.
        /// </summary>
        private const int RequestLocationId = 0;
        private readonly string[] PermissionsLocation = { Android.Manifest.Permission.RecordAudio, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
        /// <summary>
        /// Selects what the accept button sends: 0 means the recorded audio, 1 means the typed
        /// text; recomputed from the text box on each accept.
        /// </summary>
        private int TipoMensaje = 1;
        int minuto = 0;
        int segundo = 0;
        /// <summary>
        /// Generation counter that cancels a pending time-limit timer: each timer captures its own
        /// value, and any increment by a release makes that captured value stale.
        /// </summary>
        int contadorId = 0;

        private Plugin.AudioRecorder.AudioRecorderService recorder;
        private Plugin.AudioRecorder.AudioPlayer player;
        private Com.Airbnb.Lottie.LottieAnimationView btnReproduciendo;
        private Com.Airbnb.Lottie.LottieAnimationView btnGrabando;
        private ImageView btnReprod;
        private ImageView btnGrabar;
        private ImageView btnEliminar;
        Button button;
        Activity activity;
        View view;
        /// <summary>
        /// Shows recording time while the button is held; its Base also measures how long the press
        /// lasted.
        /// </summary>
        Chronometer cronos;
        WavRecorder wavRecorder;

        EditText txtMensaje;
        bool ayuda;

        //Preferencias
        private AppPreferences preferencias;

        LayoutInflater _inflater;

        /// <summary>
        /// Stores the host activity, the view used to anchor Snackbars, the help flag that hides
        /// the delete-and-dismiss button, and an optional inflater.
        /// </summary>
        public DialogoMensajeVoz(Activity context, View view, bool ayuda=true, LayoutInflater inflater= null) {
            activity = context;
            this.view = view;
            this.ayuda = ayuda;
            this._inflater = inflater;
        }

        /// <summary>
        /// Sets up every control and handler and shows the dialog; all work after that happens in
        /// the event handlers wired here.
        /// </summary>
        public async Task MostrarMensajeVoz()
        {
            //Preferencias
            preferencias = new AppPreferences(ZalvazoApp.ActividadActual);

            // The plugin recorder is configured with a 5-second timeout, while actual capture in
            // this class goes through wavRecorder.
            recorder = new AudioRecorderService
            {
                StopRecordingOnSilence = true,
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(5)
            };

            recorder.TotalAudioTimeout = TimeSpan.FromSeconds(5);
            player = new AudioPlayer();
            // Restores the play button when playback ends on its own.
            player.FinishedPlaying += Player_FinishedPlaying;
            bool bandera = false;

            AlertDialog.Builder alertDialog = new AlertDialog.Builder(activity);
            alertDialog.SetView(Resource.Layout.dialog_view);
            alertDialog.SetCancelable(false);
            AlertDialog dialog = alertDialog.Create();
            // The dialog must be shown before FindViewById on it can return the inflated controls
            // below.
            dialog.Show();

            dialog.Window.SetBackgroundDrawable(null);

            FloatingActionButton btnCerrar = dialog.FindViewById<FloatingActionButton>(Resource.Id.btncancelar);
            Button btnBorrar = dialog.FindViewById<Button>(Resource.Id.btneliminar);
            Button btnAceptar = dialog.FindViewById<Button>(Resource.Id.btnaceptar);
            TextView lblGrabar = dialog.FindViewById<TextView>(Resource.Id.lblsilencio);
            btnGrabar = dialog.FindViewById<ImageView>(Resource.Id.btngrabar);
            btnGrabando = dialog.FindViewById<LottieAnimationView>(Resource.Id.btngrabandosinguardar);
            btnReprod = dialog.FindViewById<ImageView>(Resource.Id.btnreproducir);
            btnReproduciendo = dialog.FindViewById<LottieAnimationView>(Resource.Id.animationprueba);
            btnEliminar = dialog.FindViewById<ImageView>(Resource.Id.btneliminarsonido);
            txtMensaje = dialog.FindViewById<EditText>(Resource.Id.txtMensajeVoz);
            cronos = dialog.FindViewById<Chronometer>(Resource.Id.lblchronometer);
            TextView lblMatener = dialog.FindViewById<TextView>(Resource.Id.lblmantenerpresionado);

            // Resets the chronometer to zero elapsed time before any recording.
            cronos.Base = SystemClock.ElapsedRealtime();
            cronos.Format = activity.GetString(Resource.String.Chronometer_Format_Grabando);

            // Removes any recording left from an earlier dialog so it cannot be sent or played
            // with this comment.
            new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory.Path + "/AudioRecorder/VoiceMessage.wav").Delete();
            wavRecorder = new WavRecorder("VoiceMessage.wav");
            // Uses the server parameter as the maximum comment length, or 350 when it is missing
            // or empty.
            string textoMensaje = string.IsNullOrEmpty(NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerValorDeParametros("LimiteTextoComentario")) ? "350" : NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerValorDeParametros("LimiteTextoComentario");

            // The length filter stops typing at that limit rather than trimming text afterwards.
            txtMensaje.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(int.Parse(textoMensaje)) });

            // In help mode the delete-and-dismiss button keeps its space but cannot be seen, and
            // the silence label is removed from the layout.
            if (ayuda)
            {
                btnBorrar.Visibility = ViewStates.Invisible;
                lblGrabar.Visibility = ViewStates.Gone;
            }

            // Runs on every touch event of the record image; the permission check is repeated each
            // time, so only events whose check succeeds start or stop recording.
            btnGrabar.Touch += async (s, e) =>
            {
                bandera = false;
                
                var accion = e.Event.Action;
                var status = await new ChecarPermisos().VerificarPermiso(Plugin
                        .Permissions.Abstractions.Permission.Microphone, Plugin
                        .Permissions.Abstractions.Permission.Storage);

                if (status)
                {
                    bandera = true;
                }

                if (bandera)
                {
                    if (lblMatener.Visibility == ViewStates.Visible)
                    {
                        lblMatener.Visibility = ViewStates.Gone;
                    }

                    switch (accion)
                    {
                        //Inicia la grabación
                        case MotionEventActions.Down:
                            // A recording is starting, so the audio branch becomes the default
                            // send type.
                            TipoMensaje = 0;
                            cronos.Base = SystemClock.ElapsedRealtime();
                            lblMatener.Visibility = ViewStates.Gone;
                            btnGrabando.Visibility = ViewStates.Visible;
                            txtMensaje.Visibility = ViewStates.Gone;
                            cronos.Visibility = ViewStates.Visible;
                            cronos.Start();
                            cronos.Format = activity.GetString(Resource.String.Chronometer_Format_Grabando);
                            wavRecorder.startRecording();
                            // Starts the time limit without waiting; it ends the recording on its
                            // own unless the release below makes its generation stale first.
                            IniciarContadorAsync();
                            break;
                        case MotionEventActions.Up:
                            // Cancels the pending time limit: a press where contadorId went 0 → 1
                            // in the timer is released to 2, so the timer's check 1 != 2 makes it
                            // return.
                            contadorId++;
                            // Milliseconds the button was held, measured from the Base set on
                            // press.
                            long a = SystemClock.ElapsedRealtime() - cronos.Base;

                            // Presses of one second or less are treated as accidental: the
                            // recording is stopped and deleted, and the text box comes back.
                            if (a <= 1000)
                            {
                                //Detiene el contador y borra audio existente
					        	lblMatener.Visibility = ViewStates.Visible;
                                txtMensaje.Visibility = ViewStates.Visible;
                                cronos.Stop();
                                wavRecorder.stopRecording();
                                string deletePath = Android.OS.Environment.ExternalStorageDirectory.Path + "/AudioRecorder/VoiceMessage.wav";
                                Java.IO.File fileN = new Java.IO.File(deletePath);
                                fileN.Delete();

                                cronos.Visibility = ViewStates.Gone;
                                btnGrabando.Visibility = ViewStates.Gone;
                                cronos.Base = SystemClock.ElapsedRealtime();


                            }

                            else
                            {
                                
                                // The long-press branch does the same switch to the playback state
                                // as the expired time limit in IniciarContadorAsync.
                                cronos.Format = null;
                                cronos.Format = activity.GetString(Resource.String.Chronometer_Format_Reproduciendo);
                                btnReprod.Visibility = ViewStates.Visible;
                                btnGrabando.Visibility = ViewStates.Gone;
                                btnGrabar.Visibility = ViewStates.Gone;
                                btnEliminar.Visibility = ViewStates.Visible;
                                txtMensaje.Visibility = ViewStates.Gone;
                                cronos.Stop();
                                wavRecorder.stopRecording();

                            }

                            



                            break;
                    }
                }

                else
                {
                    // Without microphone and storage permission the dialog stays in place and an
                    // indefinite Snackbar offers to request them.
                    var snackbar = Snackbar.Make(view, activity.GetString(Resource.String.Permisos_Microfono_Negado), Snackbar.LengthIndefinite)
                            .SetAction("OK", v =>
                            {
                                activity.RequestPermissions(PermissionsLocation, RequestLocationId);
                            });

                    snackbar.Show();
                }
            };

            // Swaps the play image for the animated one before starting playback; errors from
            // PlayRecordedAudio are only logged.
            btnReprod.Click += delegate
            {
                try
                {
                    btnReprod.Visibility = ViewStates.Gone;
                    btnReproduciendo.Visibility = ViewStates.Visible;
                    PlayRecordedAudio();
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Error: " + e.Message);
                }
            };

            // Tapping the animation pauses playback and shows the play image again.
            btnReproduciendo.Click += delegate
            {
                try
                {
                    btnReprod.Visibility = ViewStates.Visible;
                    btnReproduciendo.Visibility = ViewStates.Gone;
                    player.Pause();
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Error: " + e.Message);
                }
            };

            // Closes the dialog but leaves the recording file on disk; the next dialog deletes it
            // when it opens.
            btnCerrar.Click += delegate
            {
                cronos.Base = SystemClock.ElapsedRealtime();
                player.Pause();
                dialog.Dismiss();
            };

            btnBorrar.Click += delegate
            {
                // Turns off the preference that controls showing this dialog, then removes the
                // recording and closes.
                preferencias.MostrarMensajeVoz = false;
                string deletePath = Android.OS.Environment.ExternalStorageDirectory.Path + "/AudioRecorder/VoiceMessage.wav";
                Java.IO.File fileN = new Java.IO.File(deletePath);
                fileN.Delete();
                cronos.Base = SystemClock.ElapsedRealtime();
                player.Pause();
                dialog.Dismiss();
            };

            // Discards the recording and returns the dialog to its initial record-or-type state.
            btnEliminar.Click += delegate
            {
                string deletePath = Android.OS.Environment.ExternalStorageDirectory.Path + "/AudioRecorder/VoiceMessage.wav";
                Java.IO.File fileN = new Java.IO.File(deletePath);
                fileN.Delete();

                cronos.Visibility = ViewStates.Gone;
                btnGrabar.Visibility = ViewStates.Visible;
                btnEliminar.Visibility = ViewStates.Gone;
                btnReprod.Visibility = ViewStates.Gone;
                txtMensaje.Visibility = ViewStates.Visible;
                cronos.Base = SystemClock.ElapsedRealtime();
            
            };

            // Sends the comment; the host progress indicator is shown first and hidden on every
            // path below.
            btnAceptar.Click+= async delegate {

                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
                string mensaje = string.Empty;
                string base64Audio = string.Empty;

                // Any typed text takes priority: audio is sent only when the text box is empty.
                if (string.IsNullOrEmpty(txtMensaje.Text))
                {
                    TipoMensaje = 0;
                }
                else
                {
                     TipoMensaje = 1;
                }

                switch (TipoMensaje)
                {
                    //Se manda audio
                    case 0:
					    // A missing or unreadable audio file leaves base64Audio empty, which falls
					    // through to the empty-message alert.
					    try
                        {
                            string AudioPath = Android.OS.Environment.ExternalStorageDirectory.Path + "/AudioRecorder/VoiceMessage.wav";
                            byte[] BytesFile = System.IO.File.ReadAllBytes(AudioPath);
                            base64Audio = Convert.ToBase64String(BytesFile);
                        }
                        catch (Exception) {
                            base64Audio = string.Empty;
                        }
                        break;

                    //Se manda texto
                    case 1:
                        if (!txtMensaje.Text.Equals(string.Empty))
                        {
                            mensaje = txtMensaje.Text;
                        }
                        break;
                }

                // Only one of mensaje and base64Audio can be filled, since the switch picks one
                // branch.
                if (!string.IsNullOrEmpty(base64Audio) || !string.IsNullOrEmpty(mensaje))
                {
                    // The server call receives the text or the audio, the platform, and the app
                    // version and device model.
                    DtoRespuesta respuesta = await NorvaTor.Core.Negocio.AdministradorUsuarios.Instance.RegistrarComentario
                       (mensaje, base64Audio, PlataformaMovil.Android, ZalvazoApp.version, ZalvazoApp.modelo);

                    ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                    dialog.Dismiss();

                    // A null response is reported with the empty-comment message, any other
                    // response as success.
                    if (respuesta != null)
                    {
						((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(activity.GetString(Resource.String.Atencion), //"Atencion"
                                                                                                activity.GetString(Resource.String.Exitoso_Enviar_Comentario), null);
                    }
					else
					{
						((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(activity.GetString(Resource.String.Atencion), //"Atencion"
						                                                                        activity.GetString(Resource.String.Vacio_Comentario), null);
					}
                }
				else
				{
                    // Nothing to send: closes and warns that the message is empty without calling
                    // the server.
                    dialog.Dismiss();
					((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
					((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(activity.GetString(Resource.String.Atencion), //"Atencion"
					                                                                        activity.GetString(Resource.String.Mensaje_Vacio), null);
				}
            };
        }

        /// <summary>
        /// Ends the recording when the server time limit passes; the parameter is in seconds, so
        /// "60" gives a 60000 ms delay.
        /// </summary>
        public async Task IniciarContadorAsync() {
            string segundos = NorvaTor.Core.Negocio.AdministradorComun.Instance.ObtenerValorDeParametros("LimiteAudioComentario");
            int tiempo = int.Parse(segundos) * 1000;
            // Pre-increment means this timer owns the current generation; any later increment by a
            // release invalidates it.
            int id = ++contadorId;
            await Task.Delay(tiempo);
            // A release already stopped the recording and advanced contadorId, so this stale timer
            // must not touch the UI.
            if (id != contadorId) return;

            cronos.Format = null;
            cronos.Format = activity.GetString(Resource.String.Chronometer_Format_Reproduciendo);
            btnReprod.Visibility = ViewStates.Visible;
            btnGrabando.Visibility = ViewStates.Gone;
            btnGrabar.Visibility = ViewStates.Gone;
            btnEliminar.Visibility = ViewStates.Visible;
            txtMensaje.Visibility = ViewStates.Gone;
            cronos.Stop();
            wavRecorder.stopRecording();
        }
        /// <summary>
        /// Plays the fixed recording path through the shared AudioPlayer; exceptions go back to the
        /// click handler, which logs them.
        /// </summary>
        void PlayRecordedAudio()
        {
            try
            {
                string AudioPath = Android.OS.Environment.ExternalStorageDirectory.Path + "/AudioRecorder/VoiceMessage.wav";

                if (AudioPath != null)
                {
                    player.Play(AudioPath);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Handler for the end of playback, wired once when the dialog is built.
        /// </summary>
        void Player_FinishedPlaying(object sender, EventArgs e)
        {
            btnReproduciendo.Visibility = ViewStates.Gone;
            btnReprod.Visibility = ViewStates.Visible;
        }
    }
}
