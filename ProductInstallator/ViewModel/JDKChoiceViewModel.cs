/*
 * Chooses between the 32-bit and 64-bit Java components (Java7 and Java7_64) using the MbaBitness
 * engine variable and the operating system. Choosing a bitness shows and ticks the matching
 * component and adds it to the ComponentsProcessor required list. It also hides and unticks the
 * other component and removes it from that list. The constructor preselects according to
 * Environment.Is64BitOperatingSystem and always enables Next.
 */
using System;
using System.Linq;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class JDKChoiceViewModel : BaseUCViewModel
    {

        #region public properties
        public string Bitness
        {
            get
            {
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaBitness"))
                    return BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaBitness"];
                else
                    return string.Empty;
            }

            set
            {
                // Null or empty values are ignored entirely, with no change and no notification.
                if (string.IsNullOrEmpty(value) == false)
                {
                    // The variable is updated only when it already exists. Otherwise the
                    // components still switch, but Bitness keeps reading as empty.
                    if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaBitness"))
                    {
                        BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaBitness"] = value;
                    }

                    // Any value other than exactly "x64", for example "x86" or "X64", takes the
                    // 32-bit branch.
                    if (value == "x64")
                    {
                        if (ComponentsProcessor.Instance.Contains("Java7_64"))
                        {
                            ComponentsProcessor.Instance["Java7_64"].IsVisible = System.Windows.Visibility.Visible;
                            ComponentsProcessor.Instance["Java7_64"].IsChecked = true;
                            ComponentsProcessor.Instance.AddToRequiredList("Java7_64");
                        }

                        if (ComponentsProcessor.Instance.Contains("Java7"))
                        {
                            ComponentsProcessor.Instance["Java7"].IsVisible = System.Windows.Visibility.Collapsed;
                            ComponentsProcessor.Instance["Java7"].IsChecked = false;
                            ComponentsProcessor.Instance.RemoveFromRequiredList("Java7");
                        }

                    }
                    else
                    {                        
                        if (ComponentsProcessor.Instance.Contains("Java7"))
                        {
                            ComponentsProcessor.Instance["Java7"].IsVisible = System.Windows.Visibility.Visible;
                            ComponentsProcessor.Instance["Java7"].IsChecked = true;
                            ComponentsProcessor.Instance.AddToRequiredList("Java7");
                        }

                        if (ComponentsProcessor.Instance.Contains("Java7_64"))
                        {
                            ComponentsProcessor.Instance["Java7_64"].IsVisible = System.Windows.Visibility.Collapsed;
                            ComponentsProcessor.Instance["Java7_64"].IsChecked = false;
                            ComponentsProcessor.Instance.RemoveFromRequiredList("Java7_64");
                        }                        
                           
                        
                    }
                    
                    NotifyPropertyChanged("Bitness");
                }
            }
        }
        #endregion

        #region ctors

        public bool IsWin64
        {
            get
            {
                return Environment.Is64BitOperatingSystem;
            }
        }

        public JDKChoiceViewModel(InstallationViewModel _instVM)
            : base(_instVM) 
        {
            

            // On a 64-bit OS the 64-bit component is made required only when MbaBitness exists,
            // whatever value it holds, and Java7 is left untouched.
            if (IsWin64)
            {
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaBitness"))
                {
                    if (ComponentsProcessor.Instance.Contains("Java7_64"))
                    {
                        ComponentsProcessor.Instance["Java7_64"].IsVisible = System.Windows.Visibility.Visible;
                        ComponentsProcessor.Instance["Java7_64"].IsChecked = true;
                        ComponentsProcessor.Instance.AddToRequiredList("Java7_64");
                    }
                }
            }
            else
            {                
                
                // On a 32-bit OS only the 32-bit component is set up, and MbaBitness is assigned
                // directly rather than through the Bitness setter, so Java7_64 is not touched.
                if (ComponentsProcessor.Instance.Contains("Java7"))
                {
                    ComponentsProcessor.Instance["Java7"].IsVisible = System.Windows.Visibility.Visible;
                    ComponentsProcessor.Instance["Java7"].IsChecked = true;
                    ComponentsProcessor.Instance.AddToRequiredList("Java7");
                }

                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaBitness"] = "x86";
                NotifyPropertyChanged("Bitness");
            }
            m_InstallationVM.IsNextEnabled = true;   
        }

        #endregion ctors
    }
}
