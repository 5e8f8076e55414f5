namespace Raldalio.Shared.Enums.ServiceAgreement
{
    public enum ServiceAgreementAddressStatus
    {
        None = 0
    }

    public enum ServiceAgreementHoursStatus
    {
        None = 0
    }

    public enum ServiceAgreementStatus
    {
        Complete = 0,
        Accepted = 1
    }

    public enum ServiceAgreementType
    {
        None = 0
    }
}
