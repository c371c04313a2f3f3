using System;

namespace ProductInstallator.WorkFlow
{
    public class BAProcessorWrapper
    {
        public virtual ControlsProcessor.Action GetCurrentInstallState()
        {
            return ControlsProcessor.Instance.InstallAction;
        }

        /// <summary>
        /// Возвращает значение переменной из Wix'а,
        /// отформатированное движком Wix'а.
        /// Если свойство не определено, то вернет <paramref name="defaultValue"/>.
        /// </summary>
        /// <param name="mbaProperty">Имя свойства из Wix'а</param>
        /// <param name="defaultValue">Значение свойства по умолчанию</param>
        /// <returns>Строковое значение из Wix'а</returns>
        public virtual string GetMbaPropertyOrDefault(string mbaProperty, string defaultValue)
        {
            // Checking first means an undefined variable returns the default instead of reaching
            // the indexer.
            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains(mbaProperty))
            {
                var property = BAProcessor.Instance.Bootstrapper.Engine.StringVariables[mbaProperty];
                
                // Burn's FormatString expands variable references inside the stored value, so the
                // caller gets resolved text.
                return BAProcessor.Instance.Bootstrapper.Engine.FormatString(property);
            }

            return defaultValue;
        }
    }
}
