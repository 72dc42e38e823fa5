// Stand-in for Android.Media: thumbnails, the EXIF orientation of JPEG/PNG files, and the audio/TV classes other parts name.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;

namespace Android.Media
{
    /// <summary>
    /// ExtractThumbnail here stretches the whole source to width x height, so its aspect ratio can
    /// change. Android's ThumbnailUtils instead scales and centre-crops the source, which keeps the
    /// aspect ratio.
    /// </summary>
    public static class ThumbnailUtils
    {
        /// <summary>A width x height thumbnail of the source (the centre crop keeps the source's pixels as the Bitmap has them).</summary>
        public static Bitmap ExtractThumbnail(Bitmap source, int width, int height) =>
            source == null ? null : Bitmap.CreateScaledBitmap(source, width, height, true);
    }

    /// <summary>Reads and writes the Orientation tag of the EXIF block of a JPEG (APP1) or PNG (eXIf) file.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        private readonly string ruta;
        private readonly Dictionary<string, string> atributos = new Dictionary<string, string>();

        public ExifInterface(string filename)
        {
            if (filename == null || !File.Exists(filename))
            {
                throw new FileNotFoundException(filename);
            }
            ruta = filename;
            // Only the Orientation tag is read, and only from a JPEG's APP1 block, so every other
            // tag and any PNG give null from GetAttribute. Android's ExifInterface also reads the
            // other EXIF tags.
            var orientacion = LeerOrientacion(File.ReadAllBytes(filename));
            if (orientacion > 0)
            {
                atributos[TagOrientation] = orientacion.ToString();
            }
        }

        public string GetAttribute(string tag) => atributos.TryGetValue(tag, out var v) ? v : null;

        public void SetAttribute(string tag, string value)
        {
            if (value == null)
            {
                atributos.Remove(tag);
            }
            else
            {
                atributos[tag] = value;
            }
        }

        /// <summary>
        /// Only Orientation is written here: the file's old EXIF block is dropped with all its
        /// other tags, and values set for other tags are lost, whereas Android keeps and saves
        /// every tag. A missing or unparsable Orientation (valor 0) removes the EXIF block
        /// altogether.
        /// </summary>
        public void SaveAttributes()
        {
            var datos = File.ReadAllBytes(ruta);
            ushort.TryParse(GetAttribute(TagOrientation), out var valor);
            // Big-endian TIFF header and one IFD holding the Orientation (0x0112, SHORT) entry.
            var tiff = new byte[] { (byte)'M', (byte)'M', 0x00, 0x2A, 0x00, 0x00, 0x00, 0x08, 0x00, 0x01, 0x01, 0x12, 0x00, 0x03,
                0x00, 0x00, 0x00, 0x01, (byte)(valor >> 8), (byte)valor, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            using (var salida = new MemoryStream())
            {
                if (datos.Length > 33 && datos[0] == 0x89 && datos[1] == (byte)'P')
                {
                    salida.Write(datos, 0, 33);
                    if (valor > 0)
                    {
                        EscribirChunk(salida, "eXIf", tiff);
                    }
                    for (int i = 33; i + 12 <= datos.Length;)
                    {
                        int largo = (datos[i] << 24) | (datos[i + 1] << 16) | (datos[i + 2] << 8) | datos[i + 3];
                        if (System.Text.Encoding.ASCII.GetString(datos, i + 4, 4) != "eXIf")
                        {
                            salida.Write(datos, i, 12 + largo);
                        }
                        i += 12 + largo;
                    }
                }
                else if (datos.Length >= 4 && datos[0] == 0xFF && datos[1] == 0xD8)
                {
                    salida.Write(datos, 0, 2);
                    if (valor > 0)
                    {
                        salida.Write(new byte[] { 0xFF, 0xE1, 0x00, (byte)(tiff.Length + 8), (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 }, 0, 10);
                        salida.Write(tiff, 0, tiff.Length);
                    }
                    int i = 2;
                    while (i + 4 <= datos.Length && datos[i] == 0xFF && datos[i + 1] != 0xDA)
                    {
                        int largo = (datos[i + 2] << 8) | datos[i + 3];
                        if (!EsExif(datos, i))
                        {
                            salida.Write(datos, i, 2 + largo);
                        }
                        i += 2 + largo;
                    }
                    salida.Write(datos, i, datos.Length - i);
                }
                else
                {
                    throw new IOException("ExifInterface only supports saving attributes on JPEG, PNG, or WebP formats.");
                }
                File.WriteAllBytes(ruta, salida.ToArray());
            }
        }

        private static void EscribirChunk(Stream salida, string tipo, byte[] datos)
        {
            var cuerpo = new byte[4 + datos.Length];
            System.Text.Encoding.ASCII.GetBytes(tipo, 0, 4, cuerpo, 0);
            Array.Copy(datos, 0, cuerpo, 4, datos.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in cuerpo)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            crc ^= 0xFFFFFFFF;
            var largo = new byte[] { (byte)(datos.Length >> 24), (byte)(datos.Length >> 16), (byte)(datos.Length >> 8), (byte)datos.Length };
            var fin = new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc };
            salida.Write(largo, 0, 4);
            salida.Write(cuerpo, 0, cuerpo.Length);
            salida.Write(fin, 0, 4);
        }

        private static bool EsExif(byte[] d, int i) => d[i + 1] == 0xE1 && i + 8 < d.Length && d[i + 4] == 'E' && d[i + 5] == 'x' && d[i + 6] == 'i' && d[i + 7] == 'f';

        private static int LeerOrientacion(byte[] d)
        {
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return 0;
            }
            int i = 2;
            while (i + 4 <= d.Length && d[i] == 0xFF && d[i + 1] != 0xDA)
            {
                int largo = (d[i + 2] << 8) | d[i + 3];
                if (EsExif(d, i))
                {
                    int tiff = i + 10;
                    bool motorola = d[tiff] == 'M';
                    int Leer(int pos, int bytes)
                    {
                        int v = 0;
                        for (int k = 0; k < bytes; k++)
                        {
                            v |= d[pos + k] << (8 * (motorola ? bytes - 1 - k : k));
                        }
                        return v;
                    }
                    int ifd = tiff + Leer(tiff + 4, 4);
                    int entradas = Leer(ifd, 2);
                    for (int e = 0; e < entradas && ifd + 2 + 12 * (e + 1) <= d.Length; e++)
                    {
                        int entrada = ifd + 2 + 12 * e;
                        if (Leer(entrada, 2) == 0x0112)
                        {
                            return Leer(entrada + 8, 2);
                        }
                    }
                    return 0;
                }
                i += 2 + largo;
            }
            return 0;
        }
    }

    public class AudioManager : Java.Lang.Object
    {
        public AudioManager()
        {
        }

        protected AudioManager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
    public enum AudioSource
    {
        Default = 0,
        Mic = 1,
    }

    public enum ChannelIn
    {
        Mono = 16,
        Stereo = 12,
    }

    public enum Encoding
    {
        Pcm16bit = 2,
        Pcm8bit = 3,
    }

    // The device has no microphone: it feeds the PCM data of the WAV file in DeviceRecording, then silence, at the real rate.
    public class AudioRecord : Java.Lang.Object
    {
        public static string DeviceRecording { get; set; }

        private readonly int bytesPorSegundo;
        private byte[] datos = new byte[0];
        private long entregados;
        private System.Diagnostics.Stopwatch reloj;

        public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
        {
            // audioSource and bufferSizeInBytes are ignored here. The rate, channel count and
            // sample width only set how fast Read hands out bytes, and no microphone is opened.
            bytesPorSegundo = sampleRateInHz * (channelConfig == ChannelIn.Stereo ? 2 : 1) * (audioFormat == Encoding.Pcm8bit ? 1 : 2);
        }

        public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat)
        {
            // About 40 ms of audio, like a phone's recorder.
            return sampleRateInHz / 25 * (channelConfig == ChannelIn.Stereo ? 2 : 1) * (audioFormat == Encoding.Pcm8bit ? 1 : 2);
        }

        public void StartRecording()
        {
            datos = DeviceRecording != null && File.Exists(DeviceRecording) ? DatosWav(File.ReadAllBytes(DeviceRecording)) : new byte[0];
            entregados = 0;
            reloj = System.Diagnostics.Stopwatch.StartNew();
        }

        // Blocks until sizeInBytes of audio have been "heard", like the real recorder.
        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            if (reloj == null)
            {
                return -3;
            }
            long listos = (long)(reloj.Elapsed.TotalSeconds * bytesPorSegundo) - entregados;
            if (listos < sizeInBytes)
            {
                System.Threading.Thread.Sleep((int)Math.Ceiling((sizeInBytes - listos) * 1000.0 / bytesPorSegundo));
            }
            sizeInBytes &= ~1;
            for (int i = 0; i < sizeInBytes; i++)
            {
                audioData[offsetInBytes + i] = entregados + i < datos.Length ? datos[entregados + i] : (byte)0;
            }
            entregados += sizeInBytes;
            return sizeInBytes;
        }

        public void Stop()
        {
            reloj = null;
        }

        public void Release()
        {
            reloj = null;
            datos = new byte[0];
        }

        // The bytes of a WAV file's "data" chunk (the whole file when it has no RIFF header: raw PCM).
        private static byte[] DatosWav(byte[] archivo)
        {
            if (archivo.Length < 12 || System.Text.Encoding.ASCII.GetString(archivo, 0, 4) != "RIFF")
            {
                return archivo;
            }
            for (int i = 12; i + 8 <= archivo.Length;)
            {
                int largo = BitConverter.ToInt32(archivo, i + 4);
                if (System.Text.Encoding.ASCII.GetString(archivo, i, 4) == "data")
                {
                    var datos = new byte[Math.Min(largo, archivo.Length - i - 8)];
                    Array.Copy(archivo, i + 8, datos, 0, datos.Length);
                    return datos;
                }
                i += 8 + largo + (largo & 1);
            }
            return new byte[0];
        }
    }
}

