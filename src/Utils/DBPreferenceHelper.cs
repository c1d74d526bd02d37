using ManagedCommon.Utils.Tracing;
using System;
using System.Collections.Generic;

namespace SetUp.Utils
{
    class DBPreferenceHelper
    {
        /// <summary>
        /// To store the preferences and their values as key-value pairs to CF
        /// Sample ->
        /// Salesforce:Anywhere;
        /// 
        /// </summary>
        /// <param name="prefValues"></param>
        /// <returns></returns>
        public static bool WritePreferencesToCF(Dictionary<string, string> prefValues, String prefName = "CRM")
        {
            bool result = false;
            try
            {
                string value = string.Empty;
                foreach (KeyValuePair<string, string> pair in prefValues)
                {
                    value += pair.Key + Constants.COLON + pair.Value + Constants.SEMICOLON;
                }
                
                // Any exception, including a null dictionary, is logged and returns false.
                result = FEATURESBRIDGE.SetCFPreferenceValues(prefName, value);

            }
            catch (Exception)
            {
                TraceMessage.Error("Exception in WritePreferenceToCF." );
            }
            return result;
        }

        /// <summary>
        /// To read CRM preferences from CF in a keyValue pairs format like 
        /// Salesforce:On Login;
        /// </summary>
        /// <param name="prefValues"></param>
        /// <param name="prefName"></param>
        /// <returns></returns>
        public static bool ReadPreferencesFromCF(out Dictionary<string, string> prefValues, String prefName = "CRM")
        {
            bool result = false;
            prefValues = new Dictionary<string, string>();
            try
            {
                string value = string.Empty;
                value = FEATURESBRIDGE.GetCFPreferenceValues(prefName);

                if (!String.IsNullOrEmpty(value))
                {
                    string[] preferences = value.Split(new char[] { Constants.SEMICOLON }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in preferences)
                    {
                        string[] kvp = item.Split(new char[] { Constants.COLON }, 2);
                        // A duplicate key or an item without a colon throws, which returns false
                        // and keeps the pairs added so far. The value keeps any further colons.
                        prefValues.Add(kvp[0], kvp[1]);
                    }
                    result = true;
                }

            }
            catch (Exception)
            {
                TraceMessage.Error("Exception in ReadPreferenceToCF." );
            }
            return result;
        }

    }

}
