/*
 * Lists account tiers; it is marked obsolete, so using it only warns and does not fail the build.
 */
using System;

namespace Friends
{
    [Obsolete("Please use the version in the XboxOneCommon plugin called XboxAccountTier.", false)]
    public enum XboxOneAccountTier
    {
        Unknown,
        NewUser,
        Silver,
        Gold,
        FamilyGold,
    };
}
