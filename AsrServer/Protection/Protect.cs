namespace AsrServer.Protection
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;

    using log4net;

    using WsCommands;

    internal class Reader
    {
        private HaspReaderNet.IReader _reader;
        private uint _featureId;
        private int _appId;
        private object _mutex = new object();
        private static ILog _logger = LogManager.GetLogger(typeof(Reader));

        public Reader(uint featureId, int appId)
        {
            _featureId = featureId;
            _appId = appId;
        }

        public void InitReader()
        {
            try
            {
                lock (_mutex)
                {
                    if (_reader == null)
                    {
                        _reader = HaspReaderNet.ReaderFactory.Create(_featureId, _appId, HaspReaderNet.Mode.ED_MODE_ALLOWALL | HaspReaderNet.Mode.ED_MODE_HASPREQUIRED, (int)(HaspReaderNet.FeatureDataNet.TYPES.ED_DAYS | HaspReaderNet.FeatureDataNet.TYPES.ED_PERPETUAL | HaspReaderNet.FeatureDataNet.TYPES.ED_TIME));
                        if (!_reader.CreateSession())
                        {
                            _reader = null;
                            throw new Exception("Protection error - 1");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Debug("Error: ", ex);
            }
        }

        internal bool CheckConnection()
        {
            return _reader.CheckConnection();
        }

        private ProtectionData.ProtectionLicenseType ConvertLicenseType(HaspReaderNet.FeatureDataNet.TYPES type)
        {
            switch (type)
            {
                case HaspReaderNet.FeatureDataNet.TYPES.ED_LOGIN:
                    return ProtectionData.ProtectionLicenseType.PLT_EXECUTIONS;
                case HaspReaderNet.FeatureDataNet.TYPES.ED_TIME:
                    return ProtectionData.ProtectionLicenseType.PLT_TRIAL;
                case HaspReaderNet.FeatureDataNet.TYPES.ED_PERPETUAL:
                    return ProtectionData.ProtectionLicenseType.PLT_PERPETUAL;
                case HaspReaderNet.FeatureDataNet.TYPES.ED_DAYS:
                    return ProtectionData.ProtectionLicenseType.PLT_EXPIRATION;
                default:
                    return ProtectionData.ProtectionLicenseType.PLT_UNDEFINED;
            }
        }

        public WsCommands.ProtectionData GetProtectionData()
        {
            try
            {
                lock (_mutex)
                {
                    if (_reader == null)
                        return null;

                    HaspReaderNet.FeatureDataNet[] features = _reader.GetFeatureData();
                    bool expDate = false;
                    bool concurrency = false, perpetual = false;
                    WsCommands.ProtectionData pd = new ProtectionData();
                    pd.m_ProtectionType = ProtectionData.ProtectionType.PT_HASP;
                    pd.m_CountOfLicenses = 1;
                    pd.m_CountOfCapturedLicenses = 0;
                    foreach (HaspReaderNet.FeatureDataNet feature in features)
                    {
                        if (feature.m_feature == _featureId)
                        {
                            if (feature.m_type == HaspReaderNet.FeatureDataNet.TYPES.ED_PERPETUAL)
                            {
                                perpetual = true;
                                pd.m_DaysLeft = -1;
                                pd.m_LaunchCount = -1;
                                pd.m_LicenseType = ConvertLicenseType(feature.m_type);
                                continue;
                            }
                            else if (feature.m_type == HaspReaderNet.FeatureDataNet.TYPES.ED_DAYS && !perpetual)
                            {
                                if (expDate)
                                {
                                    if (pd.m_DaysLeft < feature.m_days)
                                        pd.m_DaysLeft = feature.m_days;
                                    continue;
                                }
                                pd.m_LicenseType = ConvertLicenseType(feature.m_type);
                                expDate = true;
                                pd.m_DaysLeft = feature.m_days;
                                pd.m_LaunchCount = -1;
                                continue;
                            }
                            else if (feature.m_type == HaspReaderNet.FeatureDataNet.TYPES.ED_LOGIN && !expDate && !perpetual)
                            {
                                if (concurrency)
                                {
                                    pd.m_LaunchCount += feature.m_count;
                                    continue;
                                }
                                pd.m_LicenseType = ConvertLicenseType(feature.m_type);
                                concurrency = true;
                                pd.m_DaysLeft = -1;
                                pd.m_LaunchCount = feature.m_count;
                                continue;
                            }
                            else if (feature.m_type == HaspReaderNet.FeatureDataNet.TYPES.ED_TIME)
                            {
                                if (!concurrency && !expDate && !perpetual)
                                {
                                    pd.m_LicenseType = ConvertLicenseType(feature.m_type);
                                    pd.m_LaunchCount = -1;
                                    pd.m_DaysLeft += feature.m_days;
                                }
                                continue;
                            }
                            pd.m_DaysLeft = -1;
                            pd.m_LaunchCount = -1;
                            
                        }
                    }
                    if (pd.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_UNDEFINED)
                        pd = null;
                    return pd;
                }
            }
            catch (Exception ex)
            {
                _logger.Debug("Error: ", ex);
            }
            return null;
        }
    }

    public class Protect
    {
        public static Protect Instance = new Protect();
        private Thread _thread;
        private ProtectionData _updateProtectionData;
        private ProtectionData _activateProtectionData;
        private ILog _logger = LogManager.GetLogger(typeof(Protect));

        /// <summary>
        /// Constructor
        /// </summary>
        public Protect()
        {
        }

        public event Action HaspDisconnected;
        private object _activationMutex = new object();
        private object _updateMutex = new object();

        private Reader _activationReader = new Reader(uint.Parse(AsrServer.Protection.Resources.AppProtectionInfo.ActivateFeatureId), int.Parse(AsrServer.Protection.Resources.AppProtectionInfo.ActivateAppId));
        private Reader _updateReader = new Reader(uint.Parse(AsrServer.Protection.Resources.AppProtectionInfo.UpdateFeatureId), int.Parse(AsrServer.Protection.Resources.AppProtectionInfo.UpdateAppId));

        public ProtectionData UpdateProtectionDataSnapshot
        {
            get 
            {
                lock (_updateMutex)
                {
                    if (_updateProtectionData == null)
                    {
                        _updateProtectionData = new ProtectionData();
                        try
                        {
                            _updateReader.InitReader();
                            _updateProtectionData.Update(_updateReader.GetProtectionData());
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Update Expired:");
                        }
                    }
                    return _updateProtectionData.Clone();
                }
            }
        }

        public ProtectionData ActivateProtectionDataSnapshot
        {
            get 
            {
                lock (_activationMutex)
                {
                    if (_activateProtectionData == null)
                    {
                        _activateProtectionData = new ProtectionData();
                        _activationReader.InitReader();
                        _activateProtectionData.Update(_activationReader.GetProtectionData());
                    }
                    if (_activateProtectionData.m_LastUpdateTimestamp < DateTime.Now.AddMinutes(-2))
                    {
                        _logger.FatalFormat("Protection failed! LastTime:{0}, Now:{1} - Retry", _activateProtectionData.m_LastUpdateTimestamp, DateTime.Now);
                        _activateProtectionData.Update(_activationReader.GetProtectionData());
                        if (_activateProtectionData.m_LastUpdateTimestamp < DateTime.Now.AddMinutes(-2))
                        {
                            _logger.FatalFormat("Protection failed! LastTime:{0}, Now:{1} - Second Attempt", _activateProtectionData.m_LastUpdateTimestamp, DateTime.Now);
                            Environment.Exit(-1000);
                        }
                    }
                    return _activateProtectionData.Clone();
                }
            }
        }

        public void StartProtect()
        {
            _thread = new Thread(new ThreadStart(ThreadProc));
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void ThreadProc()
        {
            try
            {
                while (true)
                {
                    CheckConnection();
                    Stopwatch _stopWatch = Stopwatch.StartNew();
                    lock (_activationMutex)
                    {
                        if (_activateProtectionData == null)
                        {
                            _activateProtectionData = new ProtectionData();
                            _activationReader.InitReader();
                        }
                        _activateProtectionData.Update(_activationReader.GetProtectionData());
                    }
                    try
                    {
                        if (_updateProtectionData == null)
                        {
                            _updateProtectionData = new ProtectionData();
                            _updateReader.InitReader();
                        }
                        _updateProtectionData.Update(_updateReader.GetProtectionData());
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Update Expired:");
                    }
                    Thread.Sleep(30 * 1000);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("exception:", ex);
            }
            finally
            {
                _logger.Fatal("Protection failed - 3");
                Environment.Exit(-1000);
            }
        }

        public void CheckConnection()
        {
            if (!_activationReader.CheckConnection() && HaspDisconnected != null)
                HaspDisconnected();
        }
    }

}
