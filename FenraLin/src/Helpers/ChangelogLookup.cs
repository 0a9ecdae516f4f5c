/*
 * Keeps the changelog in code and reports whether any entry is at or above a given build number;
 * each change text is Danish when the language service reports "da" and English otherwise.
 */
using System;
using DryIoc;
using FenraLin.Interfaces;

namespace FenraLin.Helpers
{
    public class ChangelogLookup
    {
        /// <summary>
        /// Resolved once in the static initializer, so App.AppContainer must be set up before the
        /// class is first touched.
        /// </summary>
        private static readonly ILanguageService languageService = ((IResolver)App.AppContainer).Resolve<ILanguageService>();

        /// <summary>
        /// Builds a new array on every call and reads the current language each time, so a language
        /// change shows up on the next call.
        /// </summary>
        public static ChangeLog[] ChangeLog()
        {
            return new[]
            {
                new ChangeLog
                {
                    buildVersion = 1132,
                    frontEndBuildVersion = "Version 1073:",
                    date = "1. December 2021",
                    Changes = new[]
                    {
                        new ChangeLog.Change
                        {
                            description =  languageService.GetCurrentLanguage() == "da" ? "Det er nu muligt at registrere kørselsgodtgørelse under 'Arbejde'." : "It is now possible to register mileage under 'Work'."
                        },
                    }
                },
            };
        }

        public static bool HasChanges(int buildNumber) 
        { 
            // With the single entry at 1132, HasChanges(1132) is true and HasChanges(1133) is
            // false.
            foreach (var u in ChangeLog())
            {
                if(u.buildVersion >= buildNumber)
                {
                    // Has changes
                    return true;
                }
            }
            return false;
        }
    }

    public class ChangeLog
    {
        public int buildVersion { get; set; }
        public string frontEndBuildVersion { get; set; }
        public string date { get; set; }
        public Change[] Changes { get; set; }

        public class Change
        {
            public string description { get; set; }
        }

    }


}
