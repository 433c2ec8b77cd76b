/*
 * Adds a certificate to a Windows certificate store, with two shortcuts for the Personal store of
 * the current user or of the local machine. Each returns false for a null certificate and true
 * after the add.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace libInterface
{
    public class CertStore
    {
         // Add certificates to Personal Current User
        public static bool AddCertToPrivateStore(X509Certificate2 Cert, String GUID, int KeySpec)
        {
            return AddCertToStore(Cert, GUID, KeySpec, StoreLocation.CurrentUser, StoreName.My);
        }

        // Add certificates to Personal Local Machine
        public static bool AddCertToMachineStore(X509Certificate2 Cert, String GUID, int KeySpec)
        {
            return AddCertToStore(Cert, GUID, KeySpec, StoreLocation.LocalMachine, StoreName.My);
        }

        public static bool AddCertToStore(X509Certificate2 myX509Cert, String GUID, int KeySpec, StoreLocation location, StoreName name)
        {
            if (myX509Cert == null)
            {
                return false;
            }

            X509Store hStore = new X509Store(name, location);

            if (hStore == null)
            {
                return false;
            }

            // The store must be opened read-write before Add. Exceptions from Open or Add are not
            // caught here and reach the caller.
            hStore.Open(OpenFlags.ReadWrite);

            hStore.Add(myX509Cert);

            hStore.Close();

            return true;
        }
    }
}
