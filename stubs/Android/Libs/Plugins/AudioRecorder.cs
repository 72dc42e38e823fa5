// Stand-in for Plugin.AudioRecorder: recorder settings and a player that "plays" a WAV file for its length, then raises FinishedPlaying on the UI thread.
using System;
using System.IO;
using System.Threading;

namespace Plugin.AudioRecorder
{
    public class AudioRecorderService
    {
        public bool StopRecordingOnSilence { get; set; } = true;
        public bool StopRecordingAfterTimeout { get; set; } = true;
        public TimeSpan TotalAudioTimeout { get; set; } = TimeSpan.FromSeconds(30);
    }

    public class AudioPlayer
    {
        private Timer temporizador;
        private SynchronizationContext contexto;

        public event EventHandler FinishedPlaying;

        /// <summary>
        /// Nothing is sounded here: a timer raises FinishedPlaying after the WAV's length, and a
        /// file without a RIFF header throws InvalidDataException. The plugin plays the file
        /// through the platform's media player.
        /// </summary>
        public void Play(string pathToAudioFile)
        {
            Pause();
            var duracion = DuracionWav(pathToAudioFile);
            contexto = SynchronizationContext.Current;
            contexto?.OperationStarted();
            var propio = contexto;
            temporizador = new Timer(_ =>
            {
                void Fin()
                {
                    try
                    {
                        FinishedPlaying?.Invoke(this, EventArgs.Empty);
                    }
                    finally
                    {
                        propio?.OperationCompleted();
                    }
                }
                if (propio != null)
                {
                    propio.Post(__ => Fin(), null);
                }
                else
                {
                    Fin();
                }
            }, null, duracion, Timeout.InfiniteTimeSpan);
        }

        public void Pause()
        {
            if (temporizador != null)
            {
                temporizador.Dispose();
                temporizador = null;
                contexto?.OperationCompleted();
            }
        }

        // Length of a PCM WAV file: data bytes / byte rate, read from its RIFF header.
        private static TimeSpan DuracionWav(string ruta)
        {
            using (var lector = new BinaryReader(File.OpenRead(ruta)))
            {
                if (new string(lector.ReadChars(4)) != "RIFF")
                {
                    throw new InvalidDataException("Not a WAV file: " + ruta);
                }
                lector.ReadInt32();
                lector.ReadChars(4);
                int bytesPorSegundo = 0;
                while (lector.BaseStream.Position + 8 <= lector.BaseStream.Length)
                {
                    var bloque = new string(lector.ReadChars(4));
                    int largo = lector.ReadInt32();
                    if (bloque == "fmt ")
                    {
                        lector.ReadBytes(8);
                        bytesPorSegundo = lector.ReadInt32();
                        lector.ReadBytes(largo - 12);
                    }
                    else if (bloque == "data")
                    {
                        return TimeSpan.FromSeconds(bytesPorSegundo > 0 ? (double)largo / bytesPorSegundo : 0);
                    }
                    else
                    {
                        lector.ReadBytes(largo);
                    }
                }
                return TimeSpan.Zero;
            }
        }
    }
}
