namespace Raldalio.Shared.Enums.Consent
{
    public enum TypeOfConsent
    {
        None = 0
    }
}
