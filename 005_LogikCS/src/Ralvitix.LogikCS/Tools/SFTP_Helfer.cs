/*
 * Creates SSH.NET SFTP clients and copies or moves files between local disk and SFTP servers, or
 * from one server to another. Every transfer is checked afterwards by reading both copies again
 * and comparing their SHA-256 hashes. The result is a bool, and on a mismatch the target copy is
 * deleted. The single-file local methods connect and disconnect the client passed in.
 * StreamCopyToSftpAsync expects both clients to be connected already, and the directory methods
 * connect both clients and then call it once for each file.
 */
using Microsoft.VisualBasic;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools
{
    public class SftpHelfer
    {
        public static SftpClient CreateSftpClient(string host, string username, string password, int port = 22)
        {
            return new SftpClient(host, port, username, password);
        }

        /// <summary>
        /// Key-file overload without a passphrase. Its port is a long with no default so that it
        /// differs from the password overload. A call with an int such as 22 binds to the password
        /// overload, so this one needs a long such as 22L.
        /// </summary>
        public static SftpClient CreateSftpClient(string host, string username, string privateKeyPath, long port)
        {
            var keyFile = new PrivateKeyFile(privateKeyPath);
            var keyFiles = new[] { keyFile };

            // A port outside the int range makes int.Parse throw an OverflowException.
            return new SftpClient(host, int.Parse(port.ToString()), username, keyFiles);
        }


        public static SftpClient CreateSftpClient(string host, string username, string privateKeyPath, string keyPassphrase, int port = 22)
        {
            var keyFile = new PrivateKeyFile(privateKeyPath, keyPassphrase);
            var keyFiles = new[] { keyFile };

            return new SftpClient(host, port, username, keyFiles);
        }


        public static async Task<bool> KopiereFileToSftpAsync(
        string localFilePath,
        SftpClient targetClient,
        string targetPath)
        {
            if (!File.Exists(localFilePath))
                throw new FileNotFoundException("Lokale Datei nicht gefunden: " + localFilePath);

            // The client is connected here and disconnected before the method returns normally, so
            // the caller passes in an unconnected client.
            targetClient.Connect();

            // Überschreiben erlauben: falls Datei existiert, lösche sie.
            if (targetClient.Exists(targetPath))
            {
                Console.WriteLine($"Datei {targetPath} existiert bereits. Lösche sie...");
                targetClient.DeleteFile(targetPath);
            }

            // Uploaden
            using (var localStream = File.OpenRead(localFilePath))
            using (var targetStream = targetClient.OpenWrite(targetPath))
                await localStream.CopyToAsync(targetStream);

            // Hash lokal
            byte[] localHash;
            // The local file is opened again so that hashing starts at byte zero.
            using (var localStream = File.OpenRead(localFilePath))
            using (var sha = System.Security.Cryptography.SHA256.Create())
                localHash = sha.ComputeHash(localStream);

            // Hash remote (neu öffnen, nicht wiederverwenden)
            byte[] remoteHash;
            // The file is read back from the server so the hash covers what was actually stored
            // there.
            using (var remoteStream = targetClient.OpenRead(targetPath))
            using (var sha = System.Security.Cryptography.SHA256.Create())
                remoteHash = sha.ComputeHash(remoteStream);

            targetClient.Disconnect();

            // Compares the two hash arrays element by element rather than by reference.
            bool match = StructuralComparisons.StructuralEqualityComparer.Equals(localHash, remoteHash);

            if (!match)
            {
                Console.WriteLine("FEHLER: Datei stimmt nach Upload nicht überein!");
                // The connection was already closed, so it is reopened just to remove the
                // mismatched upload.
                targetClient.Connect();
                targetClient.DeleteFile(targetPath);
                targetClient.Disconnect();
            }

            return match;
        }



        public static async Task<bool> KopiereFileFromSftpAsync(
        SftpClient sourceClient,
        string sourcePath,
        string localTargetPath)
        {
            sourceClient.Connect();
            // File.Create overwrites any existing local file at the target path.
            using (var remoteStream = sourceClient.OpenRead(sourcePath))
            using (var localStream = File.Create(localTargetPath))
                await remoteStream.CopyToAsync(localStream);

            // Quelle-Hash (neue Instanz!)
            byte[] remoteHash;
            using (var remoteStream = sourceClient.OpenRead(sourcePath))
            using (var sha = System.Security.Cryptography.SHA256.Create())
                remoteHash = sha.ComputeHash(remoteStream);

            // Ziel-Hash
            byte[] localHash;
            using (var localStream = File.OpenRead(localTargetPath))
            using (var sha = System.Security.Cryptography.SHA256.Create())
                localHash = sha.ComputeHash(localStream);

            sourceClient.Disconnect();

            // SequenceEqual compares the 32 hash bytes in order.
            bool match = remoteHash.SequenceEqual(localHash);

            if (!match)
            {
                Console.WriteLine("FEHLER: Datei stimmt nach Download nicht überein!");
                // A mismatch leaves no partial or differing local file behind.
                File.Delete(localTargetPath); // lösche beschädigte Datei
            }

            return match;
        }


        /// <summary>
        /// Moves every regular file in QuellPath to ZielPath, using the same per-file flow as
        /// FilesKopieren. The source file is deleted only after its hashes match. The result is
        /// false if any file fails, but the loop keeps going with the remaining files.
        /// </summary>
        public static async Task<bool> FilesVerschieben(SftpClient QuellClient, SftpClient ZielClient, string QuellPath, string ZielPath)
        {
            QuellClient.Connect();
            ZielClient.Connect();
            bool erfolgreich = true;

            var files = QuellClient.ListDirectory(QuellPath);
            foreach (var file in files)
            {
                // Skips directories and links, which includes entries such as "." and ".." if the
                // server lists them.
                if (!file.IsRegularFile)
                    continue; // Ordner/Links überspringen

                string fileName = file.Name;
                // Paths are joined by plain concatenation, so both directory paths need a trailing
                // slash. For example, "/in/" + "a.txt" gives "/in/a.txt", while "/in" + "a.txt"
                // gives "/ina.txt".
                string sourceFileFullPath = QuellPath + fileName;
                string targetFileFullPath = ZielPath + fileName;

                Console.WriteLine($"Übertrage: {fileName}");

                bool success = await StreamCopyToSftpAsync(QuellClient, sourceFileFullPath, ZielClient, targetFileFullPath);

                if (success)
                {
                    Console.WriteLine($"{fileName} erfolgreich übertragen und überprüft.");
                    // Deleting only after a verified copy is what turns the copy into a move
                    // without risking data loss.
                    QuellClient.DeleteFile(sourceFileFullPath);
                }
                else
                {
                    Console.WriteLine($"{fileName} fehlerhaft. Lösche Datei auf Zielserver.");
                    ZielClient.DeleteFile(targetFileFullPath);
                    erfolgreich = false;
                }
            }

            QuellClient.Disconnect();
            ZielClient.Disconnect();

            return erfolgreich;
        }

        /// <summary>
        /// Same as FilesVerschieben except that source files are never deleted.
        /// </summary>
        public static async Task<bool> FilesKopieren(SftpClient QuellClient, SftpClient ZielClient, string QuellPath, string ZielPath)
        {
            QuellClient.Connect();
            ZielClient.Connect();
            bool erfolgreich = true;

            var files = QuellClient.ListDirectory(QuellPath);
            foreach (var file in files)
            {
                if (!file.IsRegularFile)
                    continue; // Ordner/Links überspringen

                string fileName = file.Name;
                string sourceFileFullPath = QuellPath + fileName;
                string targetFileFullPath = ZielPath + fileName;

                Console.WriteLine($"Übertrage: {fileName}");

                bool success = await StreamCopyToSftpAsync(QuellClient, sourceFileFullPath, ZielClient, targetFileFullPath);

                if (success)
                {
                    Console.WriteLine($"{fileName} erfolgreich übertragen und überprüft.");
                }
                else
                {
                    Console.WriteLine($"{fileName} fehlerhaft. Lösche Datei auf Zielserver.");
                    ZielClient.DeleteFile(targetFileFullPath);
                    erfolgreich = false;
                }
            }

            QuellClient.Disconnect();
            ZielClient.Disconnect();

            return erfolgreich;
        }


        /// <summary>
        /// Both clients must already be connected. The content is streamed straight from server to
        /// server without touching local disk, and then both files are read again and hashed.
        /// </summary>
        public static async Task<bool> StreamCopyToSftpAsync(SftpClient sourceClient, string sourcePath, SftpClient targetClient, string targetPath)
        {
            // Datei-Stream von Quelle öffnen
            using (SftpFileStream sourceStream = sourceClient.OpenRead(sourcePath))
            using (SftpFileStream targetStream = targetClient.Open(targetPath, FileMode.Create, FileAccess.Write))
            {
                // CopyTo asynchron durchführen
                await sourceStream.CopyToAsync(targetStream);
            }

            // Hash-Vergleich von Quelle und Ziel
            using (SftpFileStream sourceStream = sourceClient.OpenRead(sourcePath))
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                // The same SHA256 instance hashes both files. This works because ComputeHash
                // resets its state after each call, so the second hash does not depend on the
                // first.
                byte[] sourceHash = sha.ComputeHash(sourceStream);

                using (SftpFileStream targetStream = targetClient.OpenRead(targetPath))
                {
                    byte[] targetHash = sha.ComputeHash(targetStream);

                    // Returns true only if every byte of the two hashes is equal.
                    return StructuralComparisons.StructuralEqualityComparer.Equals(sourceHash, targetHash);
                }
            }
        }




    }

}
