namespace VocoProjectResources
{
    /// <summary>
    /// Продукты, собираемые из общего кода
    /// </summary>
    public enum ProductNames
    {
        Voco,
        Ceasar,
        CeasarDraft,
        CeasarSdk,
        LVCSR,
        Vinote
    }

    public static class ResourceHelper
    {
        /// <summary>
        /// Продукт этой сборки
        /// </summary>
        public static ProductNames ProductName
        {
            get { return ProductNames.Voco; }
        }
    }
}
