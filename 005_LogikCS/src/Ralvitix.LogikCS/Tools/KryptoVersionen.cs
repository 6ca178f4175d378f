using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Versions-Dispatcher fuer die Kanzlei-Verschluesselung.
    ///
    /// v2 (Standard fuer neue Schreibvorgaenge):
    ///   Format im Datenbank-Feld: "v2:" + base64(IV || ciphertext)
    ///   - Key: 32 Byte Zufalls-AES-256-Key, DPAPI-LocalMachine-geschuetzt unter
    ///     %ProgramData%\Kalkuel\TaxPilot-Service\machine.key. Wird beim ersten
    ///     Zugriff transparent angelegt und mit Lese-ACL fuer Builtin\Users versehen,
    ///     damit der TaxPilotService-Account entschluesseln kann.
    ///   - IV: per-Eintrag-Zufalls-IV (in den Record eingebettet).
    ///   - Charset: UTF-16LE.
    ///
    /// v1 (Legacy, nur lesen):
    ///   Alles ohne "v2:"-Praefix wird ueber Encryption.DecryptString mit dem
    ///   Legacy-Master-Passwort entschluesselt.
    ///
    /// Bekannte Restschwaeche: Bei kompromittiertem lokalen Admin ist der Key
    /// unter ProgramData abrufbar.
    /// </summary>
    public static class KryptoVersionen
    {
        /// <summary>
        /// ErkenneVersion returns this for input starting with V2Praefix, so the two literals have
        /// to change together.
        /// </summary>
        public const string AktuelleVersion = "v2";

        // ----- Praefix-Konstanten ---------------------------------------------
        private const string V2Praefix = "v2:";
        private const string V1_LegacyMasterPasswort = "<V1_LEGACY_MASTER_PASSWORD>";

        // ----- v2: Key-Speicher -----------------------------------------------
        // CommonApplicationData (typisch C:\ProgramData) ist der Anwendungs-Datenpfad
        // fuer ServiceAccounts und allen User-Logons gemeinsam zugaenglich.
        private static readonly string V2_KeyOrdner = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Ralvitix",
            "TaxPilot-Service");
        private static readonly string V2_KeyPfad = Path.Combine(V2_KeyOrdner, "machine.key");
        private static readonly object V2_KeyLock = new object();
        private static byte[] V2_KeyCache = null;

        // ============================================================
        // Public API
        // ============================================================

        public static string ErkenneVersion(string cipherMitPraefix)
        {
            // Null and empty give "unbekannt" rather than "v1", matching Decrypt, which returns
            // null for them instead of trying the legacy path.
            if (string.IsNullOrEmpty(cipherMitPraefix)) return "unbekannt";
            // Ordinal comparison keeps culture rules out of the match; "V2:" in upper case counts
            // as v1.
            if (cipherMitPraefix.StartsWith(V2Praefix, StringComparison.Ordinal)) return AktuelleVersion;
            return "v1";
        }

        /// <summary>
        /// Decryptet ein Wert aus der DB automatisch anhand des Versions-Praefix.
        /// "v2:..." -> AES-CBC mit per-Entry-IV und Machine-Key.
        /// Alles andere -> v1 Legacy.
        /// Bei v2 kommt eine CryptographicException zurueck, wenn der Key auf
        /// diesem Host nicht verfuegbar ist.
        /// </summary>
        public static string Decrypt(string cipherMitPraefix)
        {
            // A stored empty string decrypts to null. EncryptAktuell never produces an empty
            // string, so an empty plaintext comes back as an empty string, not null.
            if (string.IsNullOrEmpty(cipherMitPraefix)) return null;

            if (cipherMitPraefix.StartsWith(V2Praefix, StringComparison.Ordinal))
            {
                // Only the text after the prefix is base64. Malformed base64 throws
                // FormatException here, not CryptographicException.
                return V2Decrypt(cipherMitPraefix.Substring(V2Praefix.Length));
            }

            // Any value without the exact prefix goes to the legacy routine, including v2 data
            // whose prefix was damaged.
            return Encryption.DecryptString(cipherMitPraefix, V1_LegacyMasterPasswort);
        }

        /// <summary>
        /// Verschluesselt mit der aktuellen Schreib-Version (v2). Liefert den
        /// fertigen Datenbank-String inkl. Praefix.
        /// </summary>
        public static string EncryptAktuell(string klartext)
        {
            // Null is stored as empty text, so every written value carries the prefix and later
            // decrypts to an empty string, never null.
            if (klartext == null) klartext = string.Empty;
            return V2Praefix + V2Encrypt(klartext);
        }

        // ============================================================
        // v2: Kern-Crypto
        // ============================================================

        private static string V2Encrypt(string klartext)
        {
            byte[] key = V2GetOderErzeugeKey();

            // A fresh random IV per call makes equal plaintexts give different stored strings, so
            // stored values cannot be compared for equality.
            byte[] iv = new byte[Consts.AESBlockByteSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(iv);

            // UTF-16LE here and in V2Decrypt must match, or existing records decode as garbage.
            byte[] klartextBytes = Encoding.Unicode.GetBytes(klartext);

            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                aes.IV = iv;

                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] cipherBytes = enc.TransformFinalBlock(klartextBytes, 0, klartextBytes.Length);

                    // Layout is IV first, then ciphertext; V2Decrypt splits at the same offset.
                    // With a 16-byte block, "ab" is 4 bytes, padded to 16, so IV plus ciphertext
                    // is 32 bytes, or 44 base64 characters.
                    byte[] combined = new byte[iv.Length + cipherBytes.Length];
                    Buffer.BlockCopy(iv, 0, combined, 0, iv.Length);
                    Buffer.BlockCopy(cipherBytes, 0, combined, iv.Length, cipherBytes.Length);

                    return Convert.ToBase64String(combined);
                }
            }
        }

        private static string V2Decrypt(string base64)
        {
            byte[] combined = Convert.FromBase64String(base64);
            // Only the IV length is checked. A record with no ciphertext, or a partial block,
            // fails later in TransformFinalBlock. Callers see InvalidDataException here, not
            // CryptographicException.
            if (combined.Length < Consts.AESBlockByteSize)
                throw new InvalidDataException("v2-Cipher zu kurz (IV fehlt).");

            byte[] iv = new byte[Consts.AESBlockByteSize];
            byte[] cipherBytes = new byte[combined.Length - Consts.AESBlockByteSize];
            Buffer.BlockCopy(combined, 0, iv, 0, Consts.AESBlockByteSize);
            Buffer.BlockCopy(combined, Consts.AESBlockByteSize, cipherBytes, 0, cipherBytes.Length);

            // The key is fetched after parsing, so malformed input fails before any key file is
            // touched. On a host with no machine.key this creates a new key, and decryption then
            // fails on padding.
            byte[] key = V2GetOderErzeugeKey();

            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                aes.IV = iv;

                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    // A wrong key usually shows up here as a padding CryptographicException rather
                    // than as a key error.
                    byte[] klartextBytes = dec.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                    return Encoding.Unicode.GetString(klartextBytes);
                }
            }
        }

        // ============================================================
        // v2: Key-Management
        // ============================================================

        /// <summary>
        /// Liest machine.key (DPAPI-LocalMachine unprotected, 32 Byte raw key) oder
        /// legt einen neuen an. Geschrieben wird erst in eine .tmp-Datei, die dann
        /// per System.IO.File.Move an ihren Platz verschoben wird.
        /// </summary>
        private static byte[] V2GetOderErzeugeKey()
        {
            // fast path ohne Lock
            if (V2_KeyCache != null) return V2_KeyCache;

            // The second check under the lock makes concurrent first callers in this process load
            // or create the key once. Other processes are handled by the Move below.
            lock (V2_KeyLock)
            {
                if (V2_KeyCache != null) return V2_KeyCache;

                // An existing file that cannot be read is never replaced by a new key. Every
                // stored v2 record depends on the key inside that file.
                if (File.Exists(V2_KeyPfad))
                {
                    try
                    {
                        V2_KeyCache = V2LadeUndUnprotect(V2_KeyPfad);
                        return V2_KeyCache;
                    }
                    catch (UnauthorizedAccessException uaex)
                    {
                        // Key ist von einem anderen Account (z.B. SYSTEM beim
                        // ServiceInstaller) angelegt worden. ACLs nachziehen und einmal wiederholen.
                        try
                        {
                            // The read is retried only once. A second failure of any type is
                            // reported as the retry error.
                            SetzeLeseRechte(V2_KeyOrdner);
                            SetzeLeseRechte(V2_KeyPfad);
                        }
                        catch (Exception aclEx)
                        {
                            // Both the read error and the ACL error are kept in the
                            // AggregateException.
                            throw KryptoFehler("machine.key konnte nicht gelesen werden " +
                                "und ACL-Reparatur ist gescheitert", new AggregateException(uaex, aclEx));
                        }
                        try
                        {
                            V2_KeyCache = V2LadeUndUnprotect(V2_KeyPfad);
                            return V2_KeyCache;
                        }
                        catch (Exception retryEx)
                        {
                            throw KryptoFehler("machine.key auch nach ACL-Reparatur nicht lesbar", retryEx);
                        }
                    }
                    catch (CryptographicException cex)
                    {
                        throw KryptoFehler("DPAPI-Unprotect von machine.key fehlgeschlagen", cex);
                    }
                    catch (IOException ioex)
                    {
                        throw KryptoFehler("Lesen von machine.key fehlgeschlagen", ioex);
                    }
                }

                // Erstanlegen: random 32 Byte, DPAPI-LocalMachine-protect,
                // Schreib-Vorgang ueber .tmp, ACLs setzen, Cache fuellen.
                if (!Directory.Exists(V2_KeyOrdner))
                    Directory.CreateDirectory(V2_KeyOrdner);

                byte[] newKey = new byte[Consts.AESKeyByteSize];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    rng.GetBytes(newKey);

                // The null entropy must match V2LadeUndUnprotect. With LocalMachine scope, any
                // account on this host can unprotect the blob, so the file ACL decides who can
                // read it.
                byte[] protectedBlob = ProtectedData.Protect(newKey, null, DataProtectionScope.LocalMachine);

                // A unique temp name means concurrent creators never write the same file, and the
                // Move publishes either a complete file or nothing.
                string tmpPfad = V2_KeyPfad + "." + Guid.NewGuid().ToString("N") + ".tmp";
                File.WriteAllBytes(tmpPfad, protectedBlob);
                try
                {
                    // File.Move fails when the target already exists, so the first writer wins and
                    // later writers take over its key.
                    File.Move(tmpPfad, V2_KeyPfad);
                }
                catch (IOException) when (File.Exists(V2_KeyPfad))
                {
                    // Ein anderer Prozess hat machine.key zwischenzeitlich angelegt: diesen verwenden.
                    File.Delete(tmpPfad);
                    // The loser uses the winner's key, not its own, so all processes share one
                    // key. Errors from this load are not wrapped by KryptoFehler.
                    V2_KeyCache = V2LadeUndUnprotect(V2_KeyPfad);
                    return V2_KeyCache;
                }

                try
                {
                    // Only the process that created the file sets the ACLs. If this throws, the
                    // file stays in place and the next call loads it instead of creating a new
                    // one.
                    SetzeLeseRechte(V2_KeyOrdner);
                    SetzeLeseRechte(V2_KeyPfad);
                }
                catch (Exception aclEx)
                {
                    // Hard fail: wenn der Service unter einem anderen Account laeuft,
                    // bricht das Secret-Reading ohnehin spaeter ab. Hier explizit.
                    throw KryptoFehler("machine.key wurde erstellt, aber ACLs " +
                        "konnten nicht gesetzt werden — Service unter anderem Account " +
                        "wird ggf. nicht lesen koennen", aclEx);
                }

                // The freshly generated key is cached directly; the file is not read back.
                V2_KeyCache = newKey;
                return V2_KeyCache;
            }
        }

        /// <summary>
        /// Liest und DPAPI-unprotect. Bei falscher Account-Impersonation kann die
        /// DPAPI-Machine-Key-Familie den Schluessel nicht bereitstellen — dann liefert
        /// System.Security.Cryptography eine Exception, die Aufrufer behandeln muessen.
        /// </summary>
        private static byte[] V2LadeUndUnprotect(string pfad)
        {
            // The length check turns a truncated or foreign file into a CryptographicException,
            // which the caller reports as a DPAPI failure.
            byte[] blob = File.ReadAllBytes(pfad);
            byte[] key = ProtectedData.Unprotect(blob, null, DataProtectionScope.LocalMachine);
            if (key == null || key.Length != Consts.AESKeyByteSize)
                throw new CryptographicException("machine.key hat unerwartete Laenge nach DPAPI-Unprotect.");
            return key;
        }

        /// <summary>
        /// Erzwingt fuer den lokalen Benutzertyp [Users] Leserechte auf einem
        /// existierenden Pfad (Datei oder Verzeichnis). Erlaubt dem TaxPilotService-
        /// Account Decrypt.
        /// </summary>
        public static void SetzeLeseRechte(string pfad)
        {
            // A null or empty path, or one that is neither folder nor file, is silently ignored.
            if (string.IsNullOrEmpty(pfad)) return;

            // Resolving by SID finds the Users group even where its localized name differs.
            SecurityIdentifier usersSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

            if (Directory.Exists(pfad))
            {
                DirectoryInfo dir = new DirectoryInfo(pfad);
                DirectorySecurity ds = dir.GetAccessControl();
                // The inheritance flags pass the rule to files created later in the folder.
                // ExecuteFile on a folder allows traversal.
                ds.AddAccessRule(new FileSystemAccessRule(
                    usersSid,
                    FileSystemRights.ReadData | FileSystemRights.ReadExtendedAttributes
                    | FileSystemRights.ReadAttributes | FileSystemRights.ReadPermissions
                    | FileSystemRights.Synchronize | FileSystemRights.ExecuteFile,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
                dir.SetAccessControl(ds);
            }
            else if (File.Exists(pfad))
            {
                FileInfo fi = new FileInfo(pfad);
                FileSecurity fs = fi.GetAccessControl();
                // This rule has no inheritance flags and applies to this file only.
                fs.AddAccessRule(new FileSystemAccessRule(
                    usersSid,
                    FileSystemRights.ReadData | FileSystemRights.ReadExtendedAttributes
                    | FileSystemRights.ReadAttributes | FileSystemRights.ReadPermissions
                    | FileSystemRights.Synchronize,
                    AccessControlType.Allow));
                fi.SetAccessControl(fs);
            }
        }

        // ============================================================
        // Diagnostik
        // ============================================================

        private static CryptographicException KryptoFehler(string nachricht, Exception inner)
        {
            // Every diagnostic lookup is guarded, so building the message can never replace the
            // original error, which is always attached as inner.
            StringBuilder sb = new StringBuilder();
            sb.Append(nachricht).Append(" — ");
            try
            {
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                sb.Append("Account=").Append(current?.Name ?? "<unbekannt>");
                if (current != null) sb.Append(" (SID=").Append(current.User?.Value ?? "<unbekannt>").Append(")");
                sb.Append("; ");
            }
            catch { /* nicht-fatal: diagnostik allein */ }

            sb.Append("KeyPfad=").Append(V2_KeyPfad);
            try
            {
                FileInfo fiCheck = new FileInfo(V2_KeyPfad);
                sb.Append("; Existiert=").Append(fiCheck.Exists);
                if (fiCheck.Exists)
                {
                    sb.Append("; Groesse=").Append(fiCheck.Length).Append("B");
                    try
                    {
                        // The owner shows which account created the file, which helps explain the
                        // access errors above.
                        IdentityReference owner = fiCheck.GetAccessControl().GetOwner(typeof(NTAccount));
                        sb.Append("; Owner=").Append(owner?.Value ?? "<unbekannt>");
                    }
                    catch { }
                }
            }
            catch { }

            return new CryptographicException(sb.ToString(), inner);
        }
    }
}
