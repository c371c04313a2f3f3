/*
 * Stores the selected CTI feature id directly in the engine's MbaCtiFeatureId numeric variable and
 * adjusts component selection from it. The page starts with Next disabled, and the first
 * assignment of CtiFeatureId enables it.
 */
using System;
using System.Linq;
using ProductInstallator.WorkFlow;
using System.Windows;

namespace ProductInstallator.ViewModel
{ 
    class CtiFeaturesViewModel : BaseUCViewModel
    {

        #region properties
        
        public long CtiFeatureId
        {
            get
            {
                // Reads the engine on every access, so an absent variable shows as 0.
                if (BAProcessor.Instance.Bootstrapper.Engine.NumericVariables.Contains("MbaCtiFeatureId"))
                    return BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaCtiFeatureId"];
                else
                    return 0;
            }
            set
            {
                m_InstallationVM.IsNextEnabled = true;

                BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaCtiFeatureId"] = value;
                NotifyPropertyChanged("CtiFeatureId");

                // Only id 9 ticks CTIApcTransmitter and Java7. Any other id unticks
                // CTIApcTransmitter and leaves Java7 as it was.
                if (value != 9)
                {
                    if (ComponentsProcessor.Instance.Contains("CTIApcTransmitter"))
                    {
                        ComponentsProcessor.Instance["CTIApcTransmitter"].IsChecked = false;
                    }
                }
                else
                {
                    if (ComponentsProcessor.Instance.Contains("CTIApcTransmitter"))
                    {
                        ComponentsProcessor.Instance["CTIApcTransmitter"].IsChecked = true;
                    }

                    if (ComponentsProcessor.Instance.Contains("Java7"))
                    {
                        ComponentsProcessor.Instance["Java7"].IsChecked = true;
                    }
                }
            }
        }

        #endregion

        #region ctors
        public CtiFeaturesViewModel(InstallationViewModel _instVM) : base(_instVM) 
        {
            m_InstallationVM.IsNextEnabled = false;
        }

        #endregion ctors
    }
}
