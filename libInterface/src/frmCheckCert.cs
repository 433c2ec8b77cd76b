/*
 * Shows a small dialog that grades one certificate on three rows. The rows show whether the
 * current time falls in its validity period, whether a certificate chain can be built for it, and,
 * when online checking was requested, whether online revocation checking of the whole chain
 * passes. The constructor runs every check synchronously through checkCert, so the results are set
 * before the form is shown. Each row gets an icon picked from imgList by an index from
 * UIFunctions.gr and a tooltip, with chain status messages appended. One X509Chain is reused
 * across the builds, so policy set for an earlier build carries into later ones unless
 * overwritten.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace libInterface
{
    public partial class frmCheckCert : Form
    {
        /// <summary>
        /// The certificate under test and the online-revocation switch are both fixed by the
        /// constructor and read only by checkCert.
        /// </summary>
        X509Certificate2 m_Cert;
        bool m_bOnlineCheck = false;
        // Create a new instance of the form.
        public frmCheckCert(X509Certificate2 cert, bool OnlineCheck)
        {
            // The controls must exist before checkCert sets their images and tooltips, so
            // InitializeComponent comes first.
            InitializeComponent();
            tmMarquee.Enabled = true;
            m_bOnlineCheck = OnlineCheck;
            m_Cert = cert;
            checkCert();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void tmMarquee_Tick(object sender, EventArgs e)
        {
            // Cycles the bar value with Maximum at 200: a value of 199 becomes 200 and is reset to
            // 0 in the same tick, so Value never passes Maximum.
            pgChecking.Value++;
            if (pgChecking.Value >= pgChecking.Maximum)
                pgChecking.Value = 0;
        }

        private void checkCert()
        {
            // Both bounds are inclusive and compared against local time, which is the form in
            // which X509Certificate2 reports NotBefore and NotAfter.
            if ((DateTime.Now >= m_Cert.NotBefore) && (DateTime.Now <= m_Cert.NotAfter))
            {
                imgCertValidaity.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mGood_i()];
                tltipImage.SetToolTip(imgCertValidaity, libSmartCard.UI.UIFunctions.gr.mCertValidateGoodToolTip_t());
            }
            else
            {
                imgCertValidaity.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mBad_i()];
                tltipImage.SetToolTip(imgCertValidaity, libSmartCard.UI.UIFunctions.gr.mCertValidateBadToolTip_t());
            }

            // Passing true selects the machine context for chain building instead of the current
            // user's.
            X509Chain chain = new X509Chain(true);
            // only for checking local paths, no revocation checking
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
            chain.ChainPolicy.VerificationTime = DateTime.Now;

            bool bOK = chain.Build(m_Cert);
            StringBuilder sbInfo;

            if (bOK)
            {
                imgIssuerCertRevocation.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mGood_i()];
                sbInfo = new StringBuilder();
                sbInfo.Append(libSmartCard.UI.UIFunctions.gr.mIssuerValidateGoodToolTip_t());
                foreach (X509ChainStatus s in chain.ChainStatus)
                {
                    sbInfo.Append(Environment.NewLine);
                    sbInfo.Append(s.StatusInformation);
                }
            }
            else
            {
                // Retries on the same chain while tolerating an unknown root authority, with a
                // 10-second URL retrieval limit. Success here only earns the warning icon, and
                // failure earns the bad icon.
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                chain.ChainPolicy.VerificationTime = DateTime.Now;
                chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 10);

                bOK = chain.Build(m_Cert);
                sbInfo = new StringBuilder();
                if (bOK)
                {
                    imgIssuerCertRevocation.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mWarning_i()];
                    sbInfo.Append(libSmartCard.UI.UIFunctions.gr.mIssuerValidateOnlineGoodToolTip_t());
                    foreach (X509ChainStatus s in chain.ChainStatus)
                    {
                        sbInfo.Append(Environment.NewLine);
                        sbInfo.Append(s.StatusInformation);
                    }
                }
                else
                {
                    imgIssuerCertRevocation.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mBad_i()];
                    sbInfo.Append(libSmartCard.UI.UIFunctions.gr.mErrIssuerValidateToolTip_t());

                    foreach (X509ChainStatus s in chain.ChainStatus)
                    {
                        sbInfo.Append(Environment.NewLine);
                        sbInfo.Append(s.StatusInformation);
                    }
                }
            }
            tltipImage.SetToolTip(imgIssuerCertRevocation, sbInfo.ToString());


            // check revocation
            sbInfo = new StringBuilder();
            // Builds with online revocation over the entire chain. VerificationFlags is reset to
            // NoFlag because the retry above may have left the unknown-authority allowance on the
            // shared chain.
            if (m_bOnlineCheck)
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                chain.ChainPolicy.VerificationTime = DateTime.Now;
                chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 10);

                bOK = chain.Build(m_Cert);
                if (bOK)
                {
                    imgServerCertRevocation.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mGood_i()];
                    sbInfo.Append(libSmartCard.UI.UIFunctions.gr.mCertValidateOnlineGoodToolTip_t());
                    foreach (X509ChainStatus s in chain.ChainStatus)
                    {
                        sbInfo.Append(Environment.NewLine);
                        sbInfo.Append(s.StatusInformation);
                    }
                }
                else
                {
                    imgServerCertRevocation.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mBad_i()];
                    sbInfo.Append(libSmartCard.UI.UIFunctions.gr.mCertValidateOnlineBadToolTip_t());

                    // On failure the tooltip lists every status of every chain element, each as
                    // its status flags, a text from UIFunctions.gr, the status information and a
                    // trailing text from UIFunctions.gr.
                    foreach (X509ChainElement element in chain.ChainElements)
                    {
                        if (element.ChainElementStatus.Length > 0)
                            for (int i = 0; i < element.ChainElementStatus.Length; ++i)
                            {
                                sbInfo.Append(Environment.NewLine);
                                sbInfo.Append(element.ChainElementStatus[i].Status + libSmartCard.UI.UIFunctions.gr.mOnlineCheckCertValidateOnlineCertStatus_t() + element.ChainElementStatus[i].StatusInformation + libSmartCard.UI.UIFunctions.gr.mOnlineCheckOngoing_s());
                            }
                    }
                }
            }
            else
            {
                // Without online checking, the row shows the warning icon with a fixed message
                // instead of a result.
                imgServerCertRevocation.Image = imgList.Images[libSmartCard.UI.UIFunctions.gr.mWarning_i()];
                sbInfo.Append(libSmartCard.UI.UIFunctions.gr.mOnlineCheckErr_i());
            }
            tltipImage.SetToolTip(imgServerCertRevocation, sbInfo.ToString());

        }
    }
}
