using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SolviDex
{
    // Summary:
    //     An enumeration of the options for specifying the format in which the names of
    //     languages are to be returned.
    [TypeIdentifier("78414c7d-a87d-405e-89b0-784ca78c0b09", "SolviDex.UILANGUAGESHORTCUT")]
    public enum UILANGUAGESHORTCUT
    {
        /// <summary>
        /// FALSE asks for language names without a shortcut form, which is how every call here
        /// requests names.
        /// </summary>
        UILANGUAGE_SHORTCUT_FALSE = 0,
        UILANGUAGE_SHORTCUT_TRUE = 1
    }
    //
    // Summary:
    //     An enumeration of the options for specifying whether the external form of the
    //     language-pair names should be used, or whether names used to identify source
    //     and target languages should be used.
    [TypeIdentifier("78414c7d-a87d-405e-89b0-784ca78c0b09", "SolviDex.UILANGUAGETYPE")]
    public enum UILANGUAGETYPE
    {
        //
        // Summary:
        //     Use the external forms of the language names.
        UILANGUAGE_LANGUAGE_ONLY = 0,
        //
        // Summary:
        //     Use the internal names as the first part of a language-pair name.
        UILANGUAGE_LANGUAGE_FROM = 1,
        //
        // Summary:
        //     Use the internal names as the second part of a language-pair name.
        UILANGUAGE_LANGUAGE_TO = 2
    }
}
