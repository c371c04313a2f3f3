/*
 * Offers two mutually exclusive E1 modes, stored in the engine's MbaE1Mode string as "0" for ISDN
 * PRI and "1" for R2. Neither property has its own field; both read the engine variable. An absent
 * variable, or any value other than "0", reads as R2. Next is always enabled.
 */
using System;
using System.Linq;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class E1ModeViewModel : BaseUCViewModel
    {
        #region properties
        public bool ISDNPRI_selected
        {
            get
            {
                return BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaE1Mode") && (BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaE1Mode"].Equals("0"));
            }
            set
            {
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaE1Mode"] = value ? ("0") : ("1") ;
                NotifyPropertyChanged("ISDNPRI_selected");
            }
        }

        public bool R2_selected
        {
            get
            {
                return !ISDNPRI_selected;
            }
            set
            {
                // Writes through ISDNPRI_selected, which raises its own change notification as
                // well, so both radio bindings refresh.
                ISDNPRI_selected = !value;
                NotifyPropertyChanged("R2_selected");
            }
        }

        #endregion
        #region ctors
        public E1ModeViewModel(InstallationViewModel _instVM)
            : base(_instVM) 
        {
            m_InstallationVM.IsNextEnabled = true;
        }

        #endregion ctors

    }
}
