using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace QuataTec
{
    /// <summary>
    /// Holds per-session state, and on construction installs the certificate check used for HTTPS
    /// requests.
    /// </summary>
    public class SessionContext
    {
        public  delegate void SessionIDChangedDelegate(string sessionid);

        /// <summary>
        /// Property that holds session id changed hook
        /// </summary>
        public SessionIDChangedDelegate SessionIDChangedHook
        {
            get
            {
                return m_SessionIDChangedHook;
            }
            set
            {
                m_SessionIDChangedHook = value;
            }
        }

        /// <summary>
        /// Propertyn that holds session id
        /// </summary>
        public string SessionID
        {
            get
            {
                return m_SessionID;
            }
            set
            {
                m_SessionID = value;

                // The hook fires on every assignment, even when the value is unchanged or null,
                // and receives the new value.
                if (m_SessionIDChangedHook != null)
                    m_SessionIDChangedHook(m_SessionID);
            }
        }

        //============================================================================
        // NucleusIP
        //============================================================================
        /// <summary>
        /// Property that holds nucleus ip 
        /// </summary>
        //============================================================================
        public string NucleusIP
        {
            get
            {
                return m_NucleusIP;
            }
            set
            {
                m_NucleusIP = value;
            }
        }

        /// <summary>
        /// Property that holds flag to allow  Certificate trust
        /// </summary>
        public bool TrustValnebexCertificates
        {
            get
            {
                return m_bTrustValnebexCertificates;
            }
            set
            {
                m_bTrustValnebexCertificates = value;
            }
        }

        /// <summary>
        /// Property that holds flag to allow  Secure Communication
        /// </summary>
        public bool SecureConnection
        {
            get
            {
                return m_bSecureConnection;
            }
            set
            {
                m_bSecureConnection = value;
            }
        }

        /// <summary>
        /// varaible to hold the SessionID Changed Hook
        /// </summary>
        protected  SessionIDChangedDelegate m_SessionIDChangedHook = null;

        /// <summary>
        /// Variable to hold the session id
        /// </summary>
        protected string m_SessionID = null;

        protected string m_NucleusIP = null;

        /// <summary>
        /// Certificate trust is on by default. With it off, the callback rejects every certificate,
        /// so no HTTPS connection can be made.
        /// </summary>
        protected bool m_bTrustValnebexCertificates = true;

        protected bool m_bSecureConnection = false;

        //============================================================================
        // SessionContext
        //============================================================================
        /// <summary>
        /// Constructor of the class SessionContext.
        /// </summary>
        //============================================================================
        public SessionContext()
        {
            // ServicePointManager's callback is process-wide. Each new SessionContext replaces it,
            // and it applies to every HTTPS request in the application domain.
            ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);            
        }

        //============================================================================
        // RemoteCertificateValidationCallback
        //============================================================================
        /// <summary>
        /// Called when it's time to certifiy a certifiact recieved while doing SSL 
        /// communication  
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="certificate">the certificate</param>
        /// <param name="chain">the certificate chain</param>
        /// <param name="sslPolicyErrors">any error due to the ssl policy</param>
        //============================================================================
        public bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate,X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A certificate is accepted only if the chain and name checks passed, it is present,
            // and its issuer text contains the fixed issuer name. All three conditions must hold.
            if (m_bTrustValnebexCertificates)
            {
                return sslPolicyErrors == SslPolicyErrors.None
                    && certificate != null
                    && certificate.Issuer.Contains("Example Trust Issuer Inc.");
            }

            return false;
        }
    }
}
