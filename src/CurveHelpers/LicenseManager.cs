/*
 * Tracks the plugin's license status on top of a QlmLicense instance and keeps the user's contact
 * details and keys in the per-user registry. The constructor sets up the product and keys on the
 * library object, loads the stored settings and validates them. ValidateLicense drives everything
 * else: it calls CheckLicense, which validates a key through the library and turns the returned
 * status bits into the state, evaluation and grace fields, then applies a day limit and a one-time
 * online check. Most query methods run a fresh validation before reading those fields, so each
 * call can reach the library again. ActivateLicense and TryReleaseLicense talk to the web service
 * at a resource-string address and save keys through the library.
 */
using System;
using System.Windows.Forms;

using QlmLicenseLib;

using Rhino;

using RhinoNestKernel.Licensing;

namespace
CurveHelpers
{
    /// <summary>
    /// One instance owns one QlmLicense, and the status fields below are shared between
    /// ValidateLicense, CheckLicense and ActivateLicense, so each validation overwrites what the
    /// previous one left behind.
    /// </summary>
    class 
    LicenseManager
    {
        private const string 
        SampleActivationKey = "<ACTIVATION-KEY>";
        
        /// <summary>
        /// Created once in the constructor and set up before any validation runs; DaysLeft,
        /// LicenseType, Features and IsEvaluation reflect whatever key was validated last.
        /// </summary>
        private readonly QlmLicense 
        license;
 
        /// <summary>
        /// CheckLicense writes this first, and ValidateLicense may then overwrite it: Failed after
        /// the online check flags the computer, Done when the key is of activation type, Pending in
        /// grace mode, Active otherwise.
        /// </summary>
        private ItemState 
        state;
        /// <summary>
        /// Set true by CheckLicense when it sees the evaluation bit, replaced by
        /// license.IsEvaluation() once a validation succeeds, and cleared when the day limit
        /// rejects the license.
        /// </summary>
        private bool 
        isEvaluation = false;
        /// <summary>
        /// Passed by ref into CheckLicense, which resets it to false and sets it true only when a
        /// valid status belongs to an activation-type license.
        /// </summary>
        private bool 
        isInvalidLicense = false;
        /// <summary>
        /// Only Configure sets this, and nothing in the class clears it.
        /// </summary>
        private bool 
        isConfigured = false;
        /// <summary>
        /// Starts as Environment.MachineName and can be replaced by Configure; ValidateLicense
        /// passes it as the computer id, while ActivateLicense and TryReleaseLicense read
        /// Environment.MachineName directly, so a name given to Configure affects only validation.
        /// </summary>
        private string 
        machineName;
        private bool                                  //  this is a record of whether a license is valid or not.  only true when there is one installed..
        hasValidLicense = false;
        /// <summary>
        /// Becomes true only when the online check finishes without throwing; after that the check
        /// never runs again for this instance, while a thrown exception leaves it false so the next
        /// validation tries again.
        /// </summary>
        private bool 
        illegalCheckDone = false;
        /// <summary>
        /// When true, every ValidateLicense call returns an empty string with state Failed, and
        /// since the online check then never reruns, it stays set for the life of the instance.
        /// </summary>
        private bool 
        isIllegal = false;
        private string 
        userName;
        private string 
        company;
        private string 
        email;
        private string 
        phone;
        private string 
        address;
        private string 
        licenseKey;
        private string 
        computerKey;
        private string 
        lastResponse;
        /// <summary>
        /// Starts true and is only ever assigned true in this class, so in ValidateLicense a failed
        /// validation that is not flagged invalid always ends in Pending rather than Active.
        /// </summary>
        private bool 
        isGraceMode = true;
        /// <summary>
        /// Stays -1 until CheckLicense sees an evaluation status without the 0x40 bit, then holds
        /// license.DaysLeft from that validation.
        /// </summary>
        private int 
        daysLeft = -1;

        /// <summary>
        /// Each row pairs two resource-string ids: column 0 holds the stored value and column 1 its
        /// display text. ToDisplayText and FromDisplayText scan the rows in order and read both
        /// resources on every step, so a lookup is linear in the row count.
        /// </summary>
        private static readonly int[,] 
        DisplayTextIds =
        {
            { 3874, 3879 }, { 3902, 3907 }, { 3922, 3927 }, { 3942, 3947 }, { 3976, 3981 },
            { 3996, 4001 }, { 4014, 4019 }, { 4036, 4041 }, { 4062, 4067 }, { 4106, 4111 },
            { 4130, 4135 }, { 4150, 4155 }, { 4166, 4171 }, { 4190, 4195 }, { 4210, 4215 },
            { 4236, 4241 }, { 4256, 4261 }, { 4276, 4281 }, { 4302, 4307 }, { 4324, 4329 },
            { 4344, 4349 }, { 4364, 4369 }, { 4382, 4387 }, { 4398, 4403 }, { 4418, 4423 },
            { 4436, 4441 }, { 4456, 4461 }, { 4506, 4511 }, { 4528, 4533 }, { 4560, 4565 },
            { 4578, 4583 }, { 4644, 4649 }, { 4684, 4689 }, { 4706, 4711 }, { 4736, 4741 },
            { 4756, 4761 }, { 4778, 4783 }, { 4800, 4805 }, { 4818, 4823 }, { 4844, 4849 },
            { 4878, 4883 }, { 4932, 4937 }, { 4946, 4951 }, { 4962, 4967 }, { 4978, 4983 },
            { 5016, 5021 }, { 5068, 5073 }, { 5090, 5095 }, { 5110, 5115 }, { 5126, 5131 },
            { 5156, 5161 }, { 5182, 5187 }, { 5214, 5219 }, { 5280, 5285 }, { 5294, 5299 },
            { 5312, 5317 }, { 5346, 5351 }, { 5366, 5371 }, { 5388, 5393 }, { 5410, 5415 },
            { 5452, 5457 }, { 5478, 5483 }, { 5498, 5503 }, { 5514, 5519 }, { 5542, 5547 },
            { 5582, 5587 }, { 5602, 5607 }, { 5622, 5627 }, { 5644, 5649 }, { 5704, 5709 },
            { 5736, 5741 }, { 5750, 5755 }, { 5770, 5775 }, { 5788, 5793 }, { 5820, 5825 },
            { 5858, 5863 }, { 5918, 5923 }, { 5934, 5939 }, { 5952, 5957 }, { 5972, 5977 },
            { 5992, 5997 }, { 6008, 6013 }, { 6032, 6037 }, { 6050, 6055 }, { 6074, 6079 },
            { 6094, 6099 }, { 6120, 6125 }, { 6134, 6139 }, { 6158, 6163 }, { 6176, 6181 },
            { 6208, 6213 }, { 6226, 6231 }, { 6242, 6247 }, { 6302, 6307 }, { 6366, 6371 },
            { 6388, 6393 }, { 6412, 6417 }, { 6432, 6437 }, { 6454, 6459 }, { 6470, 6475 },
            { 6494, 6499 }, { 6552, 6557 }, { 6566, 6571 }, { 6586, 6591 }, { 6604, 6609 },
            { 6620, 6625 }, { 6640, 6645 }, { 6656, 6661 }, { 6674, 6679 }, { 6700, 6705 },
            { 6716, 6721 }, { 6738, 6743 }, { 6800, 6805 }, { 6842, 6847 }, { 6860, 6865 },
            { 6886, 6891 }, { 6942, 6947 }, { 6960, 6965 }, { 6980, 6985 }, { 7000, 7005 },
            { 7020, 7025 }, { 7070, 7075 }, { 7102, 7107 }, { 7126, 7131 }, { 7152, 7157 },
            { 7168, 7173 }, { 7192, 7197 }, { 7218, 7223 }, { 7236, 7241 }, { 7258, 7263 },
            { 7280, 7285 }, { 7294, 7299 }, { 7310, 7315 }, { 7348, 7353 }, { 7374, 7379 },
            { 7400, 7405 }, { 7424, 7429 }, { 7444, 7449 }, { 7462, 7467 }, { 7524, 7529 },
            { 7570, 7575 }, { 7588, 7593 }, { 7610, 7615 }, { 7636, 7641 }, { 7656, 7661 },
            { 7682, 7687 }, { 7702, 7707 }, { 7722, 7727 }, { 7738, 7743 }, { 7754, 7759 },
            { 7782, 7787 }, { 7830, 7835 }, { 7862, 7867 }, { 7890, 7895 }, { 7914, 7919 },
            { 7930, 7935 }, { 7950, 7955 }, { 7964, 7969 }, { 7998, 8003 }, { 8052, 8057 },
            { 8070, 8075 }, { 8084, 8089 }, { 8106, 8111 }, { 8122, 8127 }, { 8140, 8145 },
            { 8178, 8183 }, { 8200, 8205 }, { 8214, 8219 }, { 8242, 8247 }, { 8264, 8269 },
            { 8282, 8287 }, { 8304, 8309 }, { 8332, 8337 }, { 8348, 8353 }, { 8368, 8373 },
            { 8388, 8393 }, { 8430, 8435 }, { 8448, 8453 }, { 8498, 8503 }, { 8526, 8531 },
            { 8590, 8595 }, { 8606, 8611 }, { 8632, 8637 }, { 8680, 8685 }, { 8710, 8715 },
            { 8730, 8735 }, { 8756, 8761 }, { 8786, 8791 }, { 8810, 8815 }, { 8868, 8873 },
            { 8890, 8895 }, { 8926, 8931 }, { 8946, 8951 }, { 8976, 8981 }, { 9042, 9047 },
            { 9058, 9063 }, { 9082, 9087 }, { 9108, 9113 }, { 9160, 9165 }, { 9176, 9181 },
            { 9198, 9203 }, { 9258, 9263 }, { 9284, 9289 }, { 9302, 9307 }, { 9330, 9335 },
            { 9376, 9381 }, { 9394, 9399 }, { 9420, 9425 }, { 9482, 9487 }, { 9504, 9509 },
            { 9518, 9523 }, { 9538, 9543 }, { 9554, 9559 }, { 9598, 9603 }, { 9618, 9623 },
            { 9636, 9641 }, { 9666, 9671 }, { 9720, 9725 }, { 9738, 9743 }, { 9756, 9761 },
            { 9776, 9781 }, { 9822, 9827 }, { 9856, 9861 }, { 9888, 9893 }, { 9940, 9945 },
            { 9960, 9965 }, { 9986, 9991 }, { 10006, 10011 }, { 10030, 10035 }, { 10052, 10057 },
            { 10106, 10111 }, { 10154, 10159 }, { 10210, 10215 }, { 10244, 10249 }, { 10260, 10265 },
            { 10286, 10291 }, { 10302, 10307 }, { 10320, 10325 }
        };

        /// <summary>
        /// The library object has to be fully defined before LoadSettings and HasValidLicense run,
        /// because validation calls into it. If the stored keys don't validate, the license key is
        /// reset through its setter, which also writes the default to the registry, and validation
        /// runs once more; CheckLicense prefers the computer key, so this reset only changes the
        /// outcome when no computer key is stored.
        /// </summary>
        internal
        LicenseManager()
        {
            license = new 
            QlmLicense();

            license.DefineProduct(21, StringResources.ReadString(10803), 4, 0, StringResources.ReadString(10822), StringResources.ReadString(10879));

            license.PublicKey = StringResources.ReadString(10956);

            license.Version = StringResources.ReadString(10989);

            machineName = Environment.MachineName;

            license.CommunicationEncryptionKey = StringResources.ReadString(11004);

            hasValidLicense = false;
            
            LoadSettings();

            if (!HasValidLicense())
            {
                LicenseKey = StringResources.ReadString(10342);
                
                ValidateLicense();
            }
        }

        #region External Interface..
        /// <summary>
        /// Each contact property keeps its value in a field and writes it straight to the per-user
        /// registry under the same resource name that LoadSettings reads back, so a value set here
        /// survives a restart; the result of the registry write is ignored.
        /// </summary>
        internal 
        string
        UserName
        {
            get
            {                
                return userName;
            }
            set
            {
                userName          = value;

                RegistryStore.SetUserRegistryValue(StringResources.ReadString(3765), userName);
            }
        }
     
        internal
        string
        Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;

                RegistryStore.SetUserRegistryValue(StringResources.ReadString(3774), company);
            }
        }
           
        internal
        string
        Email
        {
            get
            {                
                return email;
            }
            set
            {
                email          = value;

                RegistryStore.SetUserRegistryValue(StringResources.ReadString(3789), email);
            }
        }
        
        internal
        string
        Address
        {
            get
            {                
                return address;
            }
            set
            {
                address          = value;

                _ = RegistryStore.SetUserRegistryValue(StringResources.ReadString(3800), address);
            }
        }

        internal
        string
        Phone
        {
            get
            {                
                return phone;
           }
            set
            {
                phone          = value;

                _ = RegistryStore.SetUserRegistryValue(StringResources.ReadString(3811), phone);
            }
        }

        /// <summary>
        /// The field holds plain text and the registry holds the KeyProtector-encrypted form. Only
        /// assignments through this setter are persisted; ValidateLicense and Configure assign the
        /// field directly, so their values are lost on reload.
        /// </summary>
        internal
        string
        LicenseKey
        {
            get
            {                
                return licenseKey;
            }
            set
            {
                licenseKey = value;

                string encrypted = KeyProtector.Encrypt(licenseKey);

                RegistryStore.SetUserRegistryValue(StringResources.ReadString(3826), encrypted);
            }
        }

        internal
        string
        MachineName
        {
            get
            {
                return machineName;
            }
        }

        /// <summary>
        /// Persisted encrypted in the same way as LicenseKey. TryReleaseLicense sets it to an empty
        /// string, which stores the encryption of an empty string.
        /// </summary>
        internal
        string
        ComputerKey
        {
            get
            {                
                return computerKey;
           }
            set
            {                
                computerKey          = value;

                string encrypted = KeyProtector.Encrypt(computerKey);
                
                RegistryStore.SetUserRegistryValue(StringResources.ReadString(3849), encrypted);
            }
        }

        /// <summary>
        /// Reading this runs a full ValidateLicense, which can call the web service the first time,
        /// so a value assigned through the setter is overwritten on the next read.
        /// </summary>
        internal
        ItemState
        State
        {
            get
            {
                _ = ValidateLicense();

                return state;
            }
            set
            {
                state = value;
            }
        }

        internal
        bool
        IsConfigured
        {
            get
            {
                return isConfigured;
            }
        }
        #endregion

        /// <summary>
        /// Returns the display text whose paired value equals the argument, for example the text of
        /// resource 3879 when value matches the text of resource 3874. An unknown or null value
        /// gives an empty string.
        /// </summary>
        internal 
        static
        string
        ToDisplayText(string value) {
            for (int i = 0; i < DisplayTextIds.GetLength(0); i++)
            {
                if (value == StringResources.ReadString(DisplayTextIds[i, 0])) return StringResources.ReadString(DisplayTextIds[i, 1]);
            }
            return string.Empty;
        }

        /// <summary>
        /// Reverse of ToDisplayText; if two rows share a display text, the first row wins, and an
        /// unknown text gives an empty string.
        /// </summary>
        internal 
        static
        string
        FromDisplayText(string displayText) {
            for (int i = 0; i < DisplayTextIds.GetLength(0); i++)
            {
                if (displayText == StringResources.ReadString(DisplayTextIds[i, 1])) return StringResources.ReadString(DisplayTextIds[i, 0]);
            }
            return string.Empty;
        }

        /// <summary>
        /// Goes through the LicenseKey setter, so the default key is persisted encrypted; the
        /// computer key is left alone and still takes precedence in CheckLicense.
        /// </summary>
        internal
        void
        ClearLicenseKey()
        {
            LicenseKey = StringResources.ReadString(10342);
        }

        /// <summary>
        /// Revalidates on every call, so calling it in a loop repeats the library validation each
        /// time.
        /// </summary>
        internal
        bool
        HasValidLicense()
        {
            _ = ValidateLicense();                  

            return hasValidLicense;
        }

        /// <summary>
        /// The status string from the validation is not used; only the isEvaluation field that the
        /// validation left behind is returned.
        /// </summary>
        internal
        bool
        IsEvaluationMode()
        {
            string
            status = ValidateLicense();
            
            return isEvaluation;
        }

        internal
        bool
        IsGraceModeActive()
        {
            _ = ValidateLicense();

            return isGraceMode;
        }

        internal
        bool
        IsInvalidLicense()
        {
            _ = ValidateLicense();

            return isInvalidLicense;
        }

        /// <summary>
        /// Does not revalidate; returns the value from the last validation that saw an unexpired
        /// evaluation, or -1 if there was none.
        /// </summary>
        internal
        int
        GetDaysLeft()
        {                        
            return daysLeft;
        }        

        /// <summary>
        /// The order of steps matters: default the key, run CheckLicense, short-circuit when
        /// flagged illegal, map a failed result to a state, apply the day limit, and run the online
        /// check last. It returns the library's last response, or an empty string when the computer
        /// is flagged.
        /// </summary>
        internal
        string
        ValidateLicense()
        {
            if (string.IsNullOrEmpty(
                licenseKey))
            {
                // This assigns the field, not the property, so the default is used for this
                // validation but not written to the registry.
                licenseKey = StringResources.ReadString(10342);
            }

            hasValidLicense = CheckLicense(
                            
                                                        licenseKey,
                                                        
                                                        computerKey,

                                                        machineName,
                                                        
                                            ref         isInvalidLicense,

                                            ref         lastResponse
                                                );
            // Checked after CheckLicense so that a flagged computer overrides whatever state
            // CheckLicense chose.
            if (isIllegal)
            {
                hasValidLicense = false;
                
                state = ItemState.Failed;

                return string.Empty;
            }

            // Failed validation is mapped in this order: an activation-type key becomes Done, then
            // grace mode becomes Pending, and only otherwise Active.
            if (!hasValidLicense)
            {
                if (isInvalidLicense)
                {
                    state = ItemState.Done;
                
                    return lastResponse;
                }
                if (isGraceMode)
                {
                    state = ItemState.Pending;
                
                    return lastResponse;
                }

                state = ItemState.Active;
                
                return lastResponse;
            }

            isEvaluation     =     license.IsEvaluation();

            // Rejects a license that reports more than 35 days left: for example, 36 gives
            // invalid, Active and non-evaluation, while 35 continues to the online check. The test
            // uses license.DaysLeft for any valid key, not only evaluations.
            if (license.DaysLeft > 35)
            {
                hasValidLicense = false;
                
                state = ItemState.Active;

                isEvaluation = false;
                
                return lastResponse;
            }

            // The online check runs at most once per instance and passes MachineName as both
            // computer id and name. Any exception is swallowed, and illegalCheckDone stays false
            // so the check is tried again next time.
            if (!illegalCheckDone)
            {
                try
                {
                    string 
                    webServiceUrl = StringResources.ReadString(10451); 
                     
                    string 
                    response;

                    bool   
                    isIllegalComputer                 =     license.IsIllegalComputer(webServiceUrl,
                                                                                                                    LicenseKey, 
                                                                                                                    computerKey,
                                                                                                                    MachineName,
                                                                                                                    MachineName,
                                                                                                                    StringResources.ReadString(10578),
                                                                                                                    out 
                                                                                                                    response);
                    // A null response throws here, before any field changes, and the empty catch
                    // below takes it.
                    string 
                    lowerResponse = response.ToLower();


                    // The library's verdict is applied first; the response text checks below can
                    // then override isIllegal, but hasValidLicense and state keep what was set in
                    // this call until the next validation recomputes them.
                    if(isIllegalComputer)
                    {
                        isIllegal = true;
                        
                        hasValidLicense = false;
                        
                        state = ItemState.Failed;                        
                    }
                    
                    // A response containing the text of resource 10591 clears the flag even if
                    // IsIllegalComputer returned true; otherwise the text of resource 10692 sets
                    // it.
                    if (lowerResponse.Contains(StringResources.ReadString(10591)))
                    {
                        isIllegal = false;
                    }
                    else
                    {
                        if (lowerResponse.Contains(StringResources.ReadString(10692)))
                        {
                        
                            isIllegal = true;
                        
                            hasValidLicense = false;
                        
                            state = ItemState.Failed;
                        }
                    }
                    
                    illegalCheckDone = true;
                }
                catch (Exception) { }
            }

            return lastResponse;
        }

        /// <summary>
        /// First validates the current keys with the real machine name. When CheckLicense reports
        /// an activation-type key, the key is activated for the user's email through the web
        /// service, and the results are parsed to get a computer key, which is stored. Otherwise
        /// the keys are stored as they are, unless the license is an evaluation in grace mode. Any
        /// exception ends with hasValidLicense false and no message.
        /// </summary>
        internal
        void
        ActivateLicense()
        {
          try 
          { 
            // The default license key is filled in only when both keys are empty, so CheckLicense
            // has something to validate instead of returning early.
            if (string.IsNullOrEmpty(computerKey)) 
            { 
                if (string.IsNullOrEmpty(licenseKey))
                {
                     LicenseKey = StringResources.ReadString(10342);
                }
            }

            // CheckLicense resets this to false before doing anything else, so its starting value
            // of true never reaches the branch below.
            bool       
            isInvalid = true;

            string 
            response = string.Empty;

            hasValidLicense = CheckLicense(licenseKey,
                                                                        computerKey,
                                                                        Environment.MachineName,
                                                                        ref 
                                                                        isInvalid,
                                                                        ref 
                                                                        response);
            if (isInvalid)
            {   
                license.ActivateLicenseForUser(StringResources.ReadString(10451), 
                                                                         licenseKey, 
                                                                         email, 
                                                                         Environment.MachineName, 
                                                                         Environment.MachineName, 
                                                                         StringResources.ReadString(10578),
                
                                                                         email, 
                                                                         string.Empty,
                                                                         ref 
                                                                         response);
                // ParseResults fills this object and rewrites response; ComputerKey then goes
                // through its setter, so the new computer key is persisted encrypted as well as
                // saved by StoreKeys.
                QlmLicenseLib.
                ILicenseInfo 
                licenseInfo = new QlmLicenseLib.
                                                                 LicenseInfo();
         
                if (license.ParseResults(response, 
                                                                  ref 
                                                                  licenseInfo,
                                                                  ref 
                                                                  response))
                {
                    hasValidLicense = CheckLicense(licenseKey,
                                                                                computerKey,
                                                                                Environment.MachineName,
                                                                                ref 
                                                                                isInvalid,
                                                                                ref 
                                                                                response);
                    ComputerKey =     licenseInfo.ComputerKey;

                    license.StoreKeys(licenseKey, computerKey);
                }
                else
                {
                    // When parsing fails, the user sees the raw response in a message box titled
                    // with resource 10703, and the existing keys are not stored.
                    DialogResult DialogResult = MessageBox.Show(                        
                                                                response, StringResources.ReadString(10703), MessageBoxButtons.OK);
                }
            }
            else
            {
                // An evaluation stores its keys only outside grace mode, and because grace mode is
                // never cleared after it starts true, this branch depends on the same field
                // ValidateLicense uses.
                if (license.IsEvaluation()) 
                { 
                                        if(!isGraceMode)
                                        {
                                            license.StoreKeys(licenseKey, computerKey);
                                                
                                            hasValidLicense = true;
                                        }
                }
                else             
                {   
                    license.StoreKeys(licenseKey, computerKey);
                    
                    hasValidLicense = true; 
                }
            }
          }   
          catch
          {
                    hasValidLicense = false;
          }
        }

        /// <summary>
        /// Shows the setup dialog modelessly, owned by the Rhino main window, so the method returns
        /// at once and results come back through the dialog's own calls.
        /// </summary>
        internal
        void
        ShowSetupDialog()
        {
            LicenseSetupDlg 
            dialog = new LicenseSetupDlg();
            
            dialog.Show(RhinoApp.MainWindow());
        }

        /// <summary>
        /// Assigns the three fields directly, so none of them is written to the registry; a later
        /// LoadSettings call replaces them with the stored values.
        /// </summary>
        internal
        void
        Configure
        (string 
        newLicenseKey, 
        string 
        newComputerKey, 
        string 
        newMachineName)
        {            
            isConfigured = true;

            licenseKey = newLicenseKey;

            computerKey = newComputerKey;
            
            machineName = newMachineName;
            
            _ = ValidateLicense(); // force verify
        }

        /// <summary>
        /// Reads all contact fields and both keys from the registry, decrypting the keys. An empty
        /// license key is replaced through the setter, which persists the default. The constructor
        /// calls this, and calling it again discards in-memory changes made by Configure.
        /// </summary>
        internal
        void
        LoadSettings()
        {
            userName     =       RegistryStore.GetUserRegistryValue(StringResources.ReadString(3765));
            
            company      =       RegistryStore.GetUserRegistryValue(StringResources.ReadString(3774));
            
            email        =       RegistryStore.GetUserRegistryValue(StringResources.ReadString(3789));
            
            address      =       RegistryStore.GetUserRegistryValue(StringResources.ReadString(3800));
            
            phone        =       RegistryStore.GetUserRegistryValue(StringResources.ReadString(3811));

            licenseKey   =       KeyProtector.Decrypt(RegistryStore.GetUserRegistryValue(StringResources.ReadString(3826)));
            
            computerKey  =       KeyProtector.Decrypt(RegistryStore.GetUserRegistryValue(StringResources.ReadString(3849)));
            
            if (string.IsNullOrEmpty(licenseKey))
            {
                LicenseKey = StringResources.ReadString(10342);
            }
        }

        internal
        bool
        IsComputerKeyMissing()
        {
            return string.IsNullOrEmpty(computerKey);
        }

        /// <summary>
        /// Each feature test compares the whole Features value for equality rather than testing one
        /// bit, so a combined value such as 0x03 matches none of the four.
        /// </summary>
        internal
        bool
        HasFeature1()
        {
            return 
            0x01 == 
                        license.Features;
        }

        internal
        bool
        HasFeature2()
        {
            return 
            0x02 == 
                        license.Features;
        }

        internal
        bool
        HasFeature4()
        {
            return 
            0x04 == 
                        license.Features;
        }

        internal
        bool
        HasFeature8()
        {
            return 
            0x08 == 
                        license.Features;
        }

        /// <summary>
        /// Releases only while HasValidLicense is true, and it counts as success only when the
        /// response contains the text of resource 10770. On success both keys are cleared through
        /// their setters and saved empty through StoreKeys. When there is no valid license it
        /// returns false with an empty response; an exception returns false with the exception
        /// text.
        /// </summary>
        internal
        bool
        TryReleaseLicense(out string response)
        {
            response = string.Empty;

            try
            {
                if( HasValidLicense() )
                {
                   license.ReleaseLicense(
                   
                   StringResources.ReadString(10451), 
                                                                    licenseKey, 
                                                                    Environment.MachineName, 
                                                           
                                                           ref 
                                                                    response);
                   
                   if (
                       response.Contains(StringResources.ReadString(10770)))
                   {
                       LicenseKey = string.Empty;
                    
                       ComputerKey = string.Empty;

                       license.StoreKeys(LicenseKey, ComputerKey);

                       return true;
                   }
                   
                   return false;
                }

            } catch (Exception ex) { 
            
                response  =   ex.ToString();     
                
                return false; 
            }
            
            return false;
        }

        /// <summary>
        /// Validates the computer key, falling back to the activation key, and returns false with
        /// isInvalid false and response untouched when both are empty. It maps the library status
        /// to state and returns true only for an evaluation outside grace mode or a status with bit
        /// 0x02 set, and even then not when the license type is Activation.
        /// </summary>
        private
        bool
        CheckLicense
        (
            string
            activationKey,
            string
            computerKeyValue,
            string
            computerId,
            
        ref
            bool
            isInvalid, 

        ref
            string
            response
        )
        {
            bool
            isValid = false;

            isInvalid = false;

            string
            keyToValidate = computerKeyValue;

            if(string.IsNullOrEmpty(keyToValidate))
            {
                keyToValidate = activationKey;
                
                if(string.IsNullOrEmpty(keyToValidate))
                {
                    return false;
                }
            }

            response = license.ValidateLicenseEx(
                                                
                                                                            keyToValidate, 
                                                                            computerId);

            int 
            status = (int)license.GetStatus();
  
            // Any of these five bits wins over the evaluation and 0x02 checks below: the state
            // becomes Active and isValid stays false.
            if  (
                        HasFlag(status, 0x0000000000000008)
                ||      HasFlag(status, 0x0000000000000010)
                ||      HasFlag(status, 0x0000000000000020)
                ||      HasFlag(status, 0x0000000000000100)
                ||      HasFlag(status, 0x0000000000000080)
                )
            {
                state = ItemState.Active;
            }
        else
        {
            if (HasFlag(status, 0x0000000000000004))
            {
                //  Indicate that this is an evaluation.
                isEvaluation = true;

                // With both 0x04 and 0x40 the result is grace mode, Pending, not valid; with 0x04
                // alone it is valid and daysLeft is copied.
                if (HasFlag(status, 0x0000000000000040))
                {
                    
                    state = ItemState.Pending;
                    
                    isGraceMode = true;
                }
                else
                {
                    isValid = true;      
                        
                    daysLeft = license.DaysLeft;
                }
            }
            else
            {
                if (HasFlag(status, 0x0000000000000002))
                {
                    isEvaluation = false;
                    isValid = true;      
                }
            }
        }

            // A status that passed is rejected again when the license type is Activation;
            // isInvalid is then set true, which is how ValidateLicense and ActivateLicense know
            // activation is needed.
            if (isValid)
            {
                if (license.LicenseType == QlmLicenseLib.ELicenseType.Activation)
                {
                    state = ItemState.Done;
                    
                    isInvalid = true;
                    
                    isValid = false;
                }
            }

            return isValid;
        }
        
        /// <summary>
        /// True when the masked status equals flag (every bit of flag is set) or equals status
        /// (status has no bits outside flag). For example, status 0x06 with flag 0x04 masks to
        /// 0x04, which equals flag, so it is true; status 0x02 with flag 0x04 masks to 0, which
        /// matches neither, so it is false.
        /// </summary>
        private
        bool
        HasFlag(int 
            status, int 
            flag)
        {
            if ((status & flag) == status ||
                (status & flag) == flag)
            {
                return true;
            }
            
            return false;
        }
    }
}
