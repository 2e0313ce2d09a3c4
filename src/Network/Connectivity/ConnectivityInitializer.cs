using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using ValleRia.Events;

namespace ValleRia.Network.Connectivity
{
    /// <summary>
    /// This class provides methods automating the initialization of most of the connectivity infrastructure,
    /// unless it is required to extend or change this initialization.
    /// </summary>
    public static class ConnectivityInitializer
    {
        /// <summary>
        /// Automatically initializes the connectivity and networking layer without having the need
        /// of executing calls to other methods from this class.
        /// </summary>
        public static void Init()
        {
            // Both steps can be called separately. Init is just the usual pairing of them.
            CreateStatusObserver();
            FixSSLCertificateIssue();
        }

        /// <summary>
        /// Triggers the <code>DetectorStatusObserver</code> creation. Useful when doing other functions
        /// after the observer creation
        /// </summary>
        public static void CreateStatusObserver()
        {
            // Reading Instance is enough to trigger the observer's creation.
            _ = DetectorStatusObserver.Instance;
        }

        /// <summary>
        /// This method must be called when an exception is thrown due to an SSL encryption issue. 
        /// These issues impeds the validation connectivity (i.e. a web request to a
        /// validation URL) from returning a valid response and marking the detector as
        /// active. Because there are services that only offers https connections, this
        /// call installs a certificate validation callback on the HTTP client (which makes use of
        /// the System.Net.WebRequest class) that rebuilds the certificate chain and only tolerates
        /// an unknown revocation status.
        /// </summary>
        public static void FixSSLCertificateIssue()
        {
            // This replaces any callback already assigned in the process. It then applies to every
            // request made through the ServicePointManager-based classes, not only to detection
            // requests.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateCertificateCallback);
        }

        /// <summary>
        /// A little helper to check for certificate chains. If the detection performs a request to a validation URL
        /// with https protocol, this method will automatically build the certificate chain and verify its validity.
        /// The only failure tolerated is an unknown revocation status, so that devices which cannot reach the
        /// revocation servers are not marked as offline.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="certificate">the x509 certificate cert.</param>
        /// <param name="chain">the chain to iterate for validation</param>
        /// <param name="sslPolicyErrors">ssl flags with the given policy errors</param>
        /// <returns></returns>
        private static Boolean ValidateCertificateCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // When there are no policy errors, the certificate is accepted without touching the
            // chain.
            Boolean isValid = true;

            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                // A host name mismatch or a missing certificate is rejected outright. Only chain
                // problems go on to the checks below.
                if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
                    return false;

                // Statuses that are only RevocationStatusUnknown are tolerated. Every other status
                // triggers a rebuild of the chain.
                for (Int32 i = 0; i < chain.ChainStatus.Length; i++)
                {
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        // Fetching revocation data may take up to one minute, and the callback
                        // blocks the request while it waits.
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown
                            | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                            | X509VerificationFlags.IgnoreRootRevocationUnknown;
                        // One failed build marks the certificate invalid for good, even if a
                        // rebuild on a later status succeeds.
                        if (!chain.Build((X509Certificate2)certificate))
                        {
                            isValid = false;
                        }
                    }
                }
            }

            return isValid;
        }
    }
}
