using System;

namespace Raldalio.Shared.Enums.User
{
    public enum AccommodationType
    {
        None = 0
    }

    // 0 is the primary next of kin
    public enum ContactOrder
    {
        Primary = 0,
        Agent = 1
    }

    [Flags]
    public enum EthnicitySubType
    {
        Primary = 1
    }

    public enum Gender
    {
        None = 0
    }

    public enum ImmigrationStatus
    {
        NA = 0
    }

    public enum LivingSituation
    {
        None = 0
    }

    public enum MyUserStatus
    {
        None = 0,
        Admin = 1
    }

    public enum PreferredCommunicationType
    {
        None = 0
    }

    public enum Province
    {
        None = 0
    }

    public enum ReasonForExit
    {
        Uncommunicative = 0,
        Error = 1
    }

    public enum SearchEthnicity
    {
        None = 0
    }

    public enum SearchGender
    {
        None = 0
    }

    public enum SearchZone
    {
        None = 0
    }

    public enum Title
    {
        None = 0
    }

    public enum UserType
    {
        Contractor = 0,
        Staff = 1,
        Employee = Staff,
        Coordination = 2,
        Admin = 3,
        Customer = 4,
        Client = 5
    }

    public enum Zone
    {
        None = 0
    }
}
