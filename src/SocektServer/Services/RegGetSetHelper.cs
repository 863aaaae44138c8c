/*
 * Thin wrappers over Registry.SetValue and Registry.GetValue that take a full key path and log any
 * exception instead of throwing it.
 */
using System;
using Brilerel.Infrastructure;
using Microsoft.Win32;
namespace Brilerel.SocektServer.Services
{
    public static class RegGetSetHelper
    {
        public static void SetValue(string key, string valuename, object value)
        {

            try
            {
                // Creates the key if it is missing, and the value kind follows the .NET type, so
                // an int is stored as a DWORD.
                Registry.SetValue(key, valuename, value);
            }
            catch(Exception ex)
            {
                Logging.Info(ex.ToString());
            }
        }
        /// <summary>
        /// Get a value form registry
        /// </summary>
        /// <param name="key"></param>
        /// <param name="valueName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static object GetValue(string key, string valueName, object defValue)
        {
            try
            {
                // Returns null, not defValue, when the key itself does not exist; defValue applies
                // only when the key exists but the value name is missing.
                return Registry.GetValue(key, valueName, defValue);
            }
            catch (Exception ex)
            {
                Logging.Info(ex.ToString());
                return defValue;
            }
        }
    }
}
