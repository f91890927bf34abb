/*
 * Signs UTF-8 text as a Base64-encoded PKCS#7/CMS message using a certificate from the current
 * user's personal store, and computes a lowercase hex SHA-1 digest of UTF-8 text. Signing relies
 * on LocateCertificate to narrow the store down to one certificate, asking the user only when
 * several are time-valid.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace pkcs7{
    public class Pkcs7
    {
        public static string signWithPkcs7(string data)
        {
            X509Certificate2 certificate = LocateCertificate();
            byte[] dataToSign = Encoding.UTF8.GetBytes(data);
            SignedCms signedCms = new SignedCms(new ContentInfo(dataToSign));
            CmsSigner cmsSigner = new CmsSigner(certificate);
            // SignedCms is not detached, so the returned signature carries its own content.
            signedCms.ComputeSignature(cmsSigner, false);
            return Convert.ToBase64String(signedCms.Encode());
        }
        
        public static string digestWithSha1(string data)
        {
            byte[] dataToDigest = Encoding.UTF8.GetBytes(data);
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            dataToDigest = sha1.ComputeHash(dataToDigest);
            // BitConverter yields dash-separated uppercase pairs, so bytes 0xAB,0x0F become
            // "AB-0F" and then "ab0f"; a SHA-1 result is always 40 characters.
            return BitConverter.ToString(dataToDigest).Replace("-", "").ToLower();
        }
        
        public static long test()
        {
            return 1;
         }

        private static X509Certificate2 LocateCertificate()
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                // OpenExistingOnly opens the store without creating it if it is absent.
                store.Open(OpenFlags.OpenExistingOnly);
                X509Certificate2Collection certificates = store.Certificates;
                if (certificates.Count == 0) {
                    return null;
                } else if (certificates.Count == 1) {
                    return certificates[0];
                }

                // pick certificates with a valid date
                certificates = store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
                if (certificates.Count == 0)
                {
                    return null;
                } else if (certificates.Count == 1) {
                    return certificates[0];
                }
                certificates = X509Certificate2UI.SelectFromCollection(certificates, "Certificate Selection", "Select the signing certificate that should be used:", X509SelectionFlag.SingleSelection);
                // A cancelled dialog yields an empty collection, so the method returns null.
                return certificates.Count == 0 ? null : certificates[0];
            }
            finally
            {
                // Runs on every return path, including the early ones.
                store.Close();
            }
        }

    }
}
