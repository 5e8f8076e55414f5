using System;

namespace Raldalio.Utilities
{
    /// <summary>
    /// Bit tests on [Flags] enums.
    /// </summary>
    public static class EnumUtilities
    {
        /// <summary>
        /// True when value has at least one of the bits of flags.
        /// </summary>
        public static bool HasAny(this Enum value, Enum flags)
        {
            return (Convert.ToInt64(value) & Convert.ToInt64(flags)) != 0;
        }

        /// <summary>
        /// True when value has none of the bits of flags.
        /// </summary>
        public static bool Missing(this Enum value, Enum flags)
        {
            return !HasAny(value, flags);
        }

        /// <summary>
        /// True when value has none of the bits of any of flags.
        /// </summary>
        public static bool HasNoneOf(this Enum value, params Enum[] flags)
        {
            foreach (var flag in flags)
                if (HasAny(value, flag))
                    return false;
            return true;
        }
    }
}
