/*
 * Decompresses GZip data to text or to a file, and compresses byte arrays with GZip.
 * DescomprimirArchivoCadena decodes a Base64 string and hands the bytes to BytesAJSon, which
 * inflates them and reads the result as UTF-8 text. Each method catches exceptions and writes the
 * message to the console. The string and byte methods then return null and the file method just
 * returns, so callers see failure only as a null result or a missing file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace NorvaTor.Core.Utilerias
{
    public static class UtileriaGZip
    {
        public static string DescomprimirArchivoCadena(string archivoBase64)
        {
            try
            {
                // IsNullOrWhiteSpace already covers null and empty. Input of only spaces returns
                // an empty string, while bad Base64 throws and ends in null.
                if (!string.IsNullOrEmpty(archivoBase64) && !string.IsNullOrWhiteSpace(archivoBase64))
                {
                    var arregloBytes = Convert.FromBase64String(archivoBase64);
                    // BytesAJSon catches its own errors, so data that isn't valid GZip also comes
                    // back from here as null.
                    return BytesAJSon(arregloBytes);
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("Error en DescomprimirArchivoCadena: {0}", e.Message));
            }
            return null;
        }
        public static string BytesAJSon(byte[] bytesProducto)
        {
            try
            {
                //Estos objetos serán dispuestos al final del codigo
                using (MemoryStream sourceStream = new MemoryStream(bytesProducto))
                {
                    using (GZipStream fileToDecompressStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                    {
                        using (MemoryStream targetStream = new MemoryStream())
                        {
                            fileToDecompressStream.CopyTo(targetStream);
                            // The decompressed bytes are read as UTF-8.
                            var cadena = Encoding.UTF8.GetString(targetStream.ToArray(), 0, targetStream.ToArray().Length);
                            return cadena;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("Error en DescomprimirArchivoCadena: {0}", e.Message));
                return null;
            }
        }

        public static void DescomprimirArchivoFisico(FileInfo archivoADescomprimir)
        {
            try
            {
                using (FileStream fileToDecompressAsStream = archivoADescomprimir.OpenRead())
                {
                    var nombreArchivoSinExtension = archivoADescomprimir.FullName;
                    // The output name is the full path minus its last extension, so
                    // "/datos/lista.json.gz" becomes "/datos/lista.json" in the same folder.
                    // File.Create overwrites any file already there.
                    var currentFileName = nombreArchivoSinExtension.Remove(nombreArchivoSinExtension.Length - archivoADescomprimir.Extension.Length);
                    using (FileStream decompressedFileStream = File.Create(currentFileName))
                    {
                        using (GZipStream decompressionStream = new GZipStream(fileToDecompressAsStream, CompressionMode.Decompress))
                        {
                            decompressionStream.CopyTo(decompressedFileStream);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("Error en DescomprimirArchivoFisico: {0}", e.Message));
            }
        }

        public static byte[] ComprimirArchivo(byte[] bytesAComprimir)
        {
            try
            {
                using (MemoryStream compressedFileStream = new MemoryStream())
                {
                    using (var zipStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                    {
                        // The GZipStream must be disposed at the end of this using block before
                        // ToArray, because disposal writes the final compressed block. ToArray
                        // still works after the MemoryStream is closed. A null input throws here
                        // and becomes a null result.
                        zipStream.Write(bytesAComprimir, 0, bytesAComprimir.Length);
                    }
                    return compressedFileStream.ToArray();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("Error en ComprimirArchivo: {0}", e.Message));
            }
            return null;
        }
    }
}
