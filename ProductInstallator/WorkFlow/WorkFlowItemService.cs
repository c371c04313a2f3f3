/*
 * Lists three languages; English has value 0, so it is the default of an unset field.
 */
namespace ProductInstallator.WorkFlow
{
    public enum LanguageEnum
    {
        English,
        Russian,
        Spanish
    }
}
