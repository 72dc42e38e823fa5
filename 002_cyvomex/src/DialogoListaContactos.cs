/*
 * Lists the device's contacts in a dialog. They are read on a background task and bound on the UI
 * thread once loaded. Picking a row closes this dialog and opens DialogAgregarContacto prefilled
 * with name, email and a phone trimmed to ten characters. Dismissing that dialog runs
 * DialogElegirAgregarContacto.DialogoCerrado. Event handlers attached in OnCreateView are detached
 * in OnDismiss.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;
using Xamarin.Essentials;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace CyvoMex
{
    public class DialogoListaContactos : DialogFragment
    {
        ListView ListaContactos;
        AdaptadorListaContactos AdaptadorContactos;
        ProgressBar ProgressContactos;
        Button BtnCancelar;
        List<ItemContactoAgenda> ListaPrincipal;

        public DialogoListaContactos() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.DialogoListaContactos, container, false);

            // Removes the dialog's title bar. Tapping outside closes this dialog, unlike the
            // chooser dialog.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(true);

            BtnCancelar = view.FindViewById<Button>(Resource.Id.BtnCancelarDialogo);
            BtnCancelar.Click += CerrarDialogo;

            ListaContactos = view.FindViewById<ListView>(Resource.Id.listCsta);
            ListaContactos.ItemClick += ClickItemLista;

            ProgressContactos = view.FindViewById<ProgressBar>(Resource.Id.progressContactos);

            // The load runs off the UI thread. The adapter is created back on it, falling back to
            // ZalvazoApp.ActividadActual when the fragment has no Activity. The task catches its
            // own errors, so x.Result yields whatever contacts were read.
            ObtenerDatosAgenda().ContinueWith(x =>
            {
                ((Activity)Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                {
                    AdaptadorContactos = new AdaptadorListaContactos(x.Result);
                    ListaContactos.Adapter = AdaptadorContactos;
                    ProgressContactos.Visibility = ViewStates.Gone;
                });
            });

            BtnCancelar.Touch += ViewsUtils.TextViewTint;

            return view;
        }

        private void ClickItemLista(object Sender, AdapterView.ItemClickEventArgs EA)
        {
            try
            {
                // Row views carry their data as tags keyed by string resource ids. The value
                // called apellidos is read from the email tag.
                string nombre = EA.View.GetTag(Resource.String.nombreContactoSoporte).ToString();
                string apellidos = EA.View.GetTag(Resource.String.correoContactoSoporte).ToString();
                string celular = EA.View.GetTag(Resource.String.telefonoContactoSoporte).ToString();

                // This dialog is dismissed before the next one is shown, so only one is on screen.
                Dialog?.Dismiss();

                // Strips hyphens and whitespace first.
                celular = Regex.Replace(celular.Trim(), @"[-\s]", string.Empty);
                // Longer numbers also lose parentheses and keep the last ten characters. For
                // example, "+52 (55) 1234-5678" becomes "+52(55)12345678", then "+525512345678",
                // then "5512345678". Numbers of ten characters or fewer keep their parentheses.
                celular = celular.Length > 10 ? celular.Replace("-", "").Replace("(", "").Replace(")", "").Substring(celular.Replace("-", "").Replace("(", "").Replace(")", "").Length - 10) : celular;

                DialogAgregarContacto dialog = new DialogAgregarContacto(nombre, celular, apellidos);
                dialog.Cancelable = false;
                // Needs the fragment still attached, because Activity supplies the fragment
                // manager.
                dialog.Show(Activity.SupportFragmentManager, DialogAgregarContacto.TAG);

                dialog.Dismissed += (a, b) =>
                {
                    DialogElegirAgregarContacto.DialogoCerrado();
                };
            }
            catch (Exception ex)
            {

                Log.Error("NorvaTor", "Error en ClickItemLista: " + ex.Message);
            }
        }

        /// <summary>
        /// Detaches the handlers attached in OnCreateView so a dismissed dialog no longer reacts.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            BtnCancelar.Click -= CerrarDialogo;
            BtnCancelar.Touch -= ViewsUtils.TextViewTint;
            ListaContactos.ItemClick -= ClickItemLista;
            ProgressContactos.Visibility = ViewStates.Gone;
        }


        private void CerrarDialogo(Object Sender, EventArgs EA)
        {
            try
            {
                Dialog.Dismiss();
            }
            catch (Exception ex)
            {

                Log.Error("NorvaTor", "Error en CerrarDialogo: " + ex.Message);
            }

        }

        #region AddressBook

        /// <summary>
        /// Runs the queries on the thread pool, sorted by display name. Each contact costs two
        /// extra queries, one for phone rows and one for email rows.
        /// </summary>
        Task<List<ItemContactoAgenda>> ObtenerDatosAgenda()
        {
            return Task.Run(() =>
            {
                List<ItemContactoAgenda> Datos = new List<ItemContactoAgenda>();

                try
                {
                    var uri = ContactsContract.Contacts.ContentUri;
                    string[] projection = { ContactsContract.Contacts.InterfaceConsts.Id, ContactsContract.Contacts.InterfaceConsts.DisplayName, ContactsContract.Contacts.InterfaceConsts.HasPhoneNumber, ContactsContract.Contacts.InterfaceConsts.PhotoUri };

                    ICursor cursor = ZalvazoApp.ActividadActual.ContentResolver.Query(uri, projection, null, null, ContactsContract.Contacts.InterfaceConsts.DisplayName);
                    if (cursor != null)
                    {
                        if (cursor.Count > 0)
                        {
                            while (cursor.MoveToNext())
                            {

                                string name = cursor.GetString(cursor.GetColumnIndex(projection[1]));
                                string id = cursor.GetString(cursor.GetColumnIndex(projection[0]));
                                // HAS_PHONE_NUMBER is greater than zero when the contact has at
                                // least one number.
                                int hasNumber = cursor.GetInt(cursor.GetColumnIndex(projection[2]));
                                string photoURI = cursor.GetString(cursor.GetColumnIndex(projection[3]));
                                string apellidos = null;
                                string phoneNumber = null;

                                var cursorNumber = ZalvazoApp.ActividadActual.ContentResolver.Query(ContactsContract.CommonDataKinds.Phone.ContentUri, null, ContactsContract.CommonDataKinds.Phone.InterfaceConsts.ContactId + "=?", new string[] { id }, ContactsContract.CommonDataKinds.Phone.InterfaceConsts.DisplayName);
                                var cursorEmail = ZalvazoApp.ActividadActual.ContentResolver.Query(ContactsContract.CommonDataKinds.Email.ContentUri, null, ContactsContract.CommonDataKinds.Email.InterfaceConsts.ContactId + "=?", new string[] { id }, ContactsContract.CommonDataKinds.Email.InterfaceConsts.DisplayName);

                                if (hasNumber > 0)
                                {
                                    // Only the first phone row is used. Column "data1" holds the
                                    // number here and the address in the email query.
                                    if (cursorNumber.MoveToNext())
                                    {
                                        phoneNumber = cursorNumber.GetString(cursorNumber.GetColumnIndex("data1"));
                                    }
                                }

                                if (cursorEmail.MoveToNext())
                                {
                                    // The contact's first email address is stored in apellidos,
                                    // which is passed on as that field.
                                    apellidos = cursorEmail.GetString(cursorEmail.GetColumnIndex("data1"));
                                }

                                cursorEmail.Close();
                                cursorEmail.Dispose();
                                cursorNumber.Close();
                                cursorNumber.Dispose();

                                if (string.IsNullOrEmpty(apellidos))
                                    apellidos = "";

                                if (string.IsNullOrEmpty(phoneNumber))
                                    phoneNumber = "";

                                // Taken together, the checks add a contact only when its name is
                                // non-empty and it has either an email or a phone with
                                // non-whitespace characters.
                                if (!string.IsNullOrEmpty(apellidos) || !string.IsNullOrWhiteSpace(phoneNumber))
                                    if (!string.IsNullOrEmpty(apellidos) || !string.IsNullOrEmpty(phoneNumber))
                                        if (!string.IsNullOrEmpty(name))
                                            Datos.Add(new ItemContactoAgenda(name, phoneNumber, apellidos));
                            }
                            cursor.Close();
                            cursor.Dispose();
                        }
                    }

                }
                catch (Exception ex)
                {

                    // On failure, the contacts collected so far are still returned.
                    Log.Error("NorvaTor", "Error en ObtenerDatosAgenda: " + ex.Message);
                }

                return Datos;


            });
        }
        #endregion
    }
}
