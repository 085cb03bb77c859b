// Stand-in for the licensing library QlmLicenseLib. It plays a licence server that always
// refuses: every key validates as invalid, activation and release are answered with a refusal,
// there are no features, no days left and no evaluation. No key, setting or call makes it accept.
namespace QlmLicenseLib
{
    public enum ELicenseType
    {
        Unknown = 0,
        Activation = 1,
        Evaluation = 2,
    }

    public interface ILicenseInfo
    {
        string ComputerKey { get; }
    }

    public class LicenseInfo : ILicenseInfo
    {
        public string ComputerKey { get; private set; } = string.Empty;
    }

    public class QlmLicense
    {
        /// <summary>Status bit of a key that did not validate.</summary>
        private const int StatusInvalidKey = 0x08;

        private const string Refusal = "Licence refused: the key is not valid.";

        public string PublicKey { get; set; }

        public string Version { get; set; }

        public string CommunicationEncryptionKey { get; set; }

        public ELicenseType LicenseType { get { return ELicenseType.Unknown; } }

        public int DaysLeft { get { return 0; } }

        public int Features { get { return 0; } }

        public void DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string productGuid)
        {
        }

        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            return Refusal;
        }

        public int GetStatus()
        {
            return StatusInvalidKey;
        }

        public bool IsEvaluation()
        {
            return false;
        }

        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            response = Refusal;
            return false;
        }

        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string userEmail, string computerID, string computerName, string qlmVersion, string userEmail2, string userData, ref string response)
        {
            response = Refusal;
        }

        public bool ParseResults(string licenseResponse, ref ILicenseInfo licenseInfo, ref string message)
        {
            message = Refusal;
            return false;
        }

        public void StoreKeys(string activationKey, string computerKey)
        {
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, ref string response)
        {
            response = Refusal;
        }
    }
}
