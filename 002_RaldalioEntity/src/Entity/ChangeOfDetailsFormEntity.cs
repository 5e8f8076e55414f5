namespace Raldalio.Entity.Entity
{
    public class ChangeOfDetailsFormEntity : FormsEntity
    {
        public string PhoneNumber { get; set; }

        public string Email { get; set; }

        public string WhatHasChanged { get; set; }
    }
}
