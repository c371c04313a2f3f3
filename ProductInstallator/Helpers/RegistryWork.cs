/*
 * Keeps installer settings in the local machine registry. The key path comes from the bundle
 * variable MbaRegPath, formatted by the engine, or from application settings when that variable is
 * absent. The language value is read and written under that key, and a separate method sets the
 * service pipe timeout. Exceptions are logged and swallowed, and failure is reported through the
 * return value.
 */
using System;
using Microsoft.Win32;
using ProductInstallator.WorkFlow;
using RALMEFEN.Utils;
using Log = RALMEFEN.Utils.Log;

namespace ProductInstallator.Helpers
{
    public class RegistryWork
    {
        /// <summary>
        /// One wrapper shared by all static methods. Each call reads the engine through
        /// BAProcessor, so the bootstrapper must already be set there.
        /// </summary>
        private static BAProcessorWrapper baWrapper = new BAProcessorWrapper();

        /// <summary>
        /// Проверяет наличие информации о языке во внутренних настройках установщика.
        /// </summary>
        public static bool CheckLanguageChoice()
        {
            // Returns true when the language still has to be chosen, that is, when the stored
            // value is empty or could not be read. With a single configured language nothing is
            // read and that setting is returned, so the result is false unless the setting itself
            // is empty.
            return String.IsNullOrEmpty(GetRegistryParameter(Properties.Settings.Default.LangParamName, baWrapper.GetMbaPropertyOrDefault("MbaRegPath", Properties.Settings.Default.SMTLGRegPath)));
        }

        /// <summary>
        /// Размещает информацию о языке во внутренних настройках установщика.
        /// </summary>
        /// <param name="_langValue">Язык мастера установки.</param>
        public static bool RegistrateLanguage(string _langValue)
        {
            return SetValue(Properties.Settings.Default.LangParamName, _langValue, baWrapper.GetMbaPropertyOrDefault("MbaRegPath", Properties.Settings.Default.SMTLGRegPath));
        }

        /// <summary>
        /// Возвращает занчение параметра из реестра по идентификатору параметра.
        /// </summary>
        /// <param name="_paramID">Идентификатор параметра</param>
        /// <returns>Возвращает строчку</returns>
        public static string GetRegistryParameter(string _paramID, string _productPath)
        {
            // A null path falls back to the same MbaRegPath lookup that the public callers use.
            if (_productPath == null)
            {
                _productPath = baWrapper.GetMbaPropertyOrDefault("MbaRegPath", Properties.Settings.Default.SMTLGRegPath);
            }

            string _retValue = String.Empty;

            // Реестр читается, только если доступно несколько языков
            if (Properties.Settings.Default.Languages.Split(',').Length > 1)
            {
                try
                {
                    // Reads through the 32-bit registry view. A missing key or value leaves the
                    // result as an empty string, because Convert.ToString turns null into empty.
                    using (RegistryKey localRk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    using (RegistryKey rk = localRk.OpenSubKey(_productPath))
                    {
                        if (rk != null)
                            _retValue = Convert.ToString(rk.GetValue(_paramID));
                    }
                }
                catch (Exception _ex)
                {
                    Log.Instance.Exception(_ex).Error("Exception occured");
                }
            }
            else
            {
                _retValue = Properties.Settings.Default.Languages;
            }
            return _retValue;
        }


        /// <summary>
        /// Устанавливает параметр в реестре.
        /// </summary>
        /// <param name="_paramID">Имя устанавливаемого параметра.</param>
        /// <param name="_value">Значение параметра.</param>
        private static bool SetValue(string _paramID, string _value, string _productPath = null)
        {
            try
            {
                // First tries to open the key for writing in the process's default view; only if
                // that returns null is it created under the 32-bit view. Either way the key is
                // disposed after the value is written.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(_productPath, true);
                if (rk == null)
                {
                    using (RegistryKey localRk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                        rk = localRk.CreateSubKey(_productPath);
                }
                using (rk)
                {
                    if (rk != null)
                    {
                        rk.SetValue(_paramID, _value);
                        Log.Instance.Debug("RegistryWork SetValue() True {0} | {1} = {2}", _productPath, _paramID, _value);
                        return true;
                    }
                }
            }
            catch (Exception _ex)
            {
                Log.Instance.Exception(_ex).Error("Exception occured");
            }
            return false;
        }

        /// <summary>
        /// Устанавливает таймаут.
        /// </summary>
        public static bool SetServiceTimeOut(int timeOutMs)
        {
            try
            {
                // The timeout is written as a DWORD named ServicesPipeTimeout, in milliseconds.
                // False is returned if the configured key does not exist or the write throws.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(Properties.Settings.Default.ServicePipeTimeOutPath, true))
                {
                    if (rk != null)
                    {
                        rk.SetValue("ServicesPipeTimeout", timeOutMs, RegistryValueKind.DWord);
                        return true;
                    }
                    else
                    {
                        Log.Instance.Error("RegistryWork SetServiceTimeOut(int value) Cound not found key {0}", Properties.Settings.Default.ServicePipeTimeOutPath);
                    }
                }
            }
            catch (Exception _ex)
            {
                Log.Instance.Exception(_ex).Error("RegistryWork SetServiceTimeOut(int value)");
            }
            return false;
        }
    }
}
