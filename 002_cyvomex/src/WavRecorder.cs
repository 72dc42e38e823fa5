/*
 * Records mono 16-bit PCM from the microphone into a WAV file. startRecording starts a background
 * thread that writes a placeholder header, then streams buffers from AudioRecord until the
 * volatile flag is cleared, then seeks back and rewrites the header with the real data length.
 * stopRecording clears the flag and joins that thread, so the file is complete when it returns.
 */
using System;
using System.IO;
using System.Threading;
using Android.Media;

namespace CyvoMex
{
    /// <summary>
    /// Graba el microfono en un archivo WAV (PCM 16 bits mono) en la carpeta AudioRecorder del almacenamiento externo.
    /// </summary>
    public class WavRecorder
    {
        private const int FrecuenciaMuestreo = 44100;
        private const short BitsPorMuestra = 16;
        private const short Canales = 1;

        private readonly string rutaArchivo;
        private Thread hiloGrabacion;
        /// <summary>
        /// Volatile so that the recording thread sees a stop request made from the caller's thread.
        /// </summary>
        private volatile bool grabando;

        public WavRecorder(string nombreArchivo)
        {
            // The file goes in an AudioRecorder folder at the root of external storage;
            // CreateDirectory does nothing if the folder already exists.
            string carpeta = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "AudioRecorder");
            Directory.CreateDirectory(carpeta);
            rutaArchivo = Path.Combine(carpeta, nombreArchivo);
        }

        public void startRecording()
        {
            // A second start while recording is ignored, so only one thread writes the file.
            if (grabando)
            {
                return;
            }
            grabando = true;
            hiloGrabacion = new Thread(Grabar) { IsBackground = true };
            hiloGrabacion.Start();
        }

        public void stopRecording()
        {
            if (!grabando)
            {
                return;
            }
            grabando = false;
            // Join blocks until Grabar has rewritten the header and released the recorder.
            hiloGrabacion?.Join();
        }

        private void Grabar()
        {
            // The buffer is the platform minimum for 44100 Hz mono 16-bit, so each Read returns at
            // most that many bytes.
            int tamanoBuffer = AudioRecord.GetMinBufferSize(FrecuenciaMuestreo, ChannelIn.Mono, Encoding.Pcm16bit);
            var grabadora = new AudioRecord(AudioSource.Mic, FrecuenciaMuestreo, ChannelIn.Mono, Encoding.Pcm16bit, tamanoBuffer);
            grabadora.StartRecording();
            var buffer = new byte[tamanoBuffer];
            using (var archivo = new FileStream(rutaArchivo, FileMode.Create, FileAccess.Write))
            using (var escritor = new BinaryWriter(archivo))
            {
                // The header is first written with 0 as the size so the audio starts at byte 44;
                // the real sizes are written after the loop.
                EscribirEncabezado(escritor, 0);
                int totalDatos = 0;
                while (grabando)
                {
                    int leidos = grabadora.Read(buffer, 0, buffer.Length);
                    // Reads that return zero or a negative error code add nothing to the file or
                    // to the count.
                    if (leidos > 0)
                    {
                        escritor.Write(buffer, 0, leidos);
                        totalDatos += leidos;
                    }
                }
                // Rewriting at offset 0 replaces exactly the 44 header bytes and leaves the audio
                // after them untouched.
                escritor.Seek(0, SeekOrigin.Begin);
                EscribirEncabezado(escritor, totalDatos);
            }
            grabadora.Stop();
            grabadora.Release();
        }

        private static void EscribirEncabezado(BinaryWriter escritor, int totalDatos)
        {
            // 44100 × 1 × 16 / 8 = 88200 bytes per second.
            int bytesPorSegundo = FrecuenciaMuestreo * Canales * BitsPorMuestra / 8;
            escritor.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
            // RIFF chunk size is the 36 header bytes that follow this field plus the data: 10
            // seconds of audio gives 36 + 882000.
            escritor.Write(36 + totalDatos);
            escritor.Write(System.Text.Encoding.ASCII.GetBytes("WAVE"));
            escritor.Write(System.Text.Encoding.ASCII.GetBytes("fmt "));
            // The fmt chunk is 16 bytes long, followed by format tag 1, which means uncompressed
            // PCM.
            escritor.Write(16);
            escritor.Write((short)1);
            escritor.Write(Canales);
            escritor.Write(FrecuenciaMuestreo);
            escritor.Write(bytesPorSegundo);
            // Block align is 1 channel × 16 bits / 8 = 2 bytes per sample frame.
            escritor.Write((short)(Canales * BitsPorMuestra / 8));
            escritor.Write(BitsPorMuestra);
            escritor.Write(System.Text.Encoding.ASCII.GetBytes("data"));
            escritor.Write(totalDatos);
        }
    }
}
