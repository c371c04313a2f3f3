/*
 * Lets the user choose between two telephony driver types, stored as the numeric engine variable
 * MbaTAPIType, and keeps the component list in line with the choice. Setting the value 1 shows and
 * checks Tapi3Driver and hides and unchecks OfficeServOpenTSP. Any other value does the reverse
 * and may show a warning based on a launch condition. The getter falls back to 1 when the variable
 * is absent, and Next is enabled on this page whatever is chosen.
 */
using System;
using ProductInstallator.WorkFlow;
using System.Windows;

namespace ProductInstallator.ViewModel
{
    class TAPITypeViewModel : BaseUCViewModel
    {
        public long TAPIType
        {
            get
            {
                if (BAProcessor.Instance.Bootstrapper.Engine.NumericVariables.Contains("MbaTAPIType"))
                {
                    return BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaTAPIType"];
                }

                // Default when nothing has been chosen. The constructor does not run the setter in
                // this case, so component visibility is left as it was.
                return 1;
            }
            set
            {
                if (value == 1)
                {
                    if (ComponentsProcessor.Instance.Contains("Tapi3Driver"))
                    {
                        ComponentsProcessor.Instance["Tapi3Driver"].IsVisible = Visibility.Visible;
                        ComponentsProcessor.Instance["Tapi3Driver"].IsChecked = true;
                    }

                    if (ComponentsProcessor.Instance.Contains("OfficeServOpenTSP"))
                    {
                        ComponentsProcessor.Instance["OfficeServOpenTSP"].IsVisible = Visibility.Collapsed;
                        ComponentsProcessor.Instance["OfficeServOpenTSP"].IsChecked = false;
                    }
                    
                    WarningIsVisible = false;
                }
                else
                {
                    if (ComponentsProcessor.Instance.Contains("OfficeServOpenTSP"))
                    {
                        ComponentsProcessor.Instance["OfficeServOpenTSP"].IsVisible = Visibility.Visible;
                        ComponentsProcessor.Instance["OfficeServOpenTSP"].IsChecked = true;
                    }

                    if (ComponentsProcessor.Instance.Contains("Tapi3Driver"))
                    {
                        ComponentsProcessor.Instance["Tapi3Driver"].IsVisible = Visibility.Collapsed;
                        ComponentsProcessor.Instance["Tapi3Driver"].IsChecked = false;
                    }
                    // The warning appears when the formula in MbaSamsungLaunchCondition evaluates
                    // to false. If that variable is absent, WarningIsVisible keeps its previous
                    // value.
                    if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaSamsungLaunchCondition"))
                    {
                        string formula = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaSamsungLaunchCondition"];
                        WarningIsVisible = !BAProcessor.Instance.Bootstrapper.Engine.EvaluateCondition(formula);
                    }
                }
                m_InstallationVM.IsNextEnabled = true;
                BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaTAPIType"] = value;
                NotifyPropertyChanged("TAPIType");
            }
        }

        private bool warningIsVisible;

        public bool WarningIsVisible
        {
            get
            {
                return warningIsVisible;
            }
            set
            {
                warningIsVisible = value;
                NotifyPropertyChanged("WarningIsVisible");
            }
        }

        public TAPITypeViewModel(InstallationViewModel _instVM)
            : base(_instVM)
        {
            m_InstallationVM.IsNextEnabled = true;
            if (BAProcessor.Instance.Bootstrapper.Engine.NumericVariables.Contains("MbaTAPIType"))
            {
                // Re-applying the stored value through the setter restores component visibility
                // and the warning state when the page is reopened.
                TAPIType = BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaTAPIType"];
            }
        }
    }
}
