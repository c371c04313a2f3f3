/*
 * Makes the user pick one of two controller components, InformerController or
 * CTIOSInformerController. In the shared ComponentsProcessor it shows and ticks the chosen one and
 * hides and unticks the other. The two bool properties are complements over one static field, so
 * radio buttons bound to both stay consistent. This page never disables Next.
 */
using System;
using System.Windows;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class ControllerChoiceViewModel : BaseUCViewModel
    {
        #region static variables

        /// <summary>
        /// Evaluated once, when the type is first used. TAPI is preselected unless
        /// CTIOSInformerController exists and is already installed. The field is static, so a later
        /// instance starts from the last choice.
        /// </summary>
        private static bool m_isTapiControllerSelected = !ComponentsProcessor.Instance.Contains("CTIOSInformerController") ||
            (ComponentsProcessor.Instance.Contains("CTIOSInformerController") && !ComponentsProcessor.Instance["CTIOSInformerController"].IsInstalled);
        #endregion

        #region Public properties
       
        public bool IsTapiControllerSelected
        {
            get { return m_isTapiControllerSelected; }

            set
            {
                m_isTapiControllerSelected = value;

                // Each component is touched only if ComponentsProcessor contains it, so a missing
                // one is skipped.
                if (value)
                {
                    if (ComponentsProcessor.Instance.Contains("InformerController"))
                    {
                        ComponentsProcessor.Instance["InformerController"].IsVisible = Visibility.Visible;
                        ComponentsProcessor.Instance["InformerController"].IsChecked = true;
                    }
                    if (ComponentsProcessor.Instance.Contains("CTIOSInformerController"))
                    {
                        ComponentsProcessor.Instance["CTIOSInformerController"].IsVisible = Visibility.Collapsed;
                        ComponentsProcessor.Instance["CTIOSInformerController"].IsChecked = false;
                    }
                }
                else
                {
                    if (ComponentsProcessor.Instance.Contains("CTIOSInformerController"))
                    {
                        ComponentsProcessor.Instance["CTIOSInformerController"].IsVisible = Visibility.Visible;
                        ComponentsProcessor.Instance["CTIOSInformerController"].IsChecked = true;
                    }
                    if (ComponentsProcessor.Instance.Contains("InformerController"))
                    {
                        ComponentsProcessor.Instance["InformerController"].IsVisible = Visibility.Collapsed;
                        ComponentsProcessor.Instance["InformerController"].IsChecked = false;
                    }
                }
            }
        }


        /// <summary>
        /// Setting this to true selects CTI OS by passing false to IsTapiControllerSelected.
        /// </summary>
        public bool IsCtiOSControllerSelected
        {
            get { return !m_isTapiControllerSelected; }
            set
            {
                IsTapiControllerSelected = !value;
            }
        }
        #endregion

        #region ctors

        public ControllerChoiceViewModel(InstallationViewModel _instVM)
            : base(_instVM)
        {

            m_InstallationVM.IsNextEnabled = true;

            // Assigning the current value again runs the setter, which applies the components'
            // visibility and check state for that choice. The static initializer alone does not do
            // this.
            IsTapiControllerSelected = m_isTapiControllerSelected;
        }

        #endregion ctors

    }
}
