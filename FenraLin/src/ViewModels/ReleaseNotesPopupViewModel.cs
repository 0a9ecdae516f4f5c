/*
 * Holds the changelog entries a release notes popup shows for a span of builds; the caller passes
 * the stored and current build numbers to LoadChanges, which keeps both and filters the static
 * changelog by them.
 */
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using System.Linq;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public class ReleaseNotesPopupViewModel : PageViewModelBase
    {
        private readonly ISecureStorage _storage;
        private readonly ILanguageService _languageService;

        private const string _buildKey = "last-build-number-of-phone";

        private ChangeLog[] _changes;
        public ChangeLog[] Changes
        {
            get => _changes;
            set => this.SetProperty(ref _changes, value);
        }

        private int? _buildFromStorage;
        public int? BuildFromStorage
        {
            get => _buildFromStorage;
            set => SetProperty(ref _buildFromStorage, value);
        }

        private int _currentBuild;
        public int CurrentBuild
        {
            get => _currentBuild;
            set => SetProperty(ref _currentBuild, value);
        }

        public ReleaseNotesPopupViewModel(IConnectivity connectivity, ISecureStorage storage, ILanguageService languageService) : base(connectivity)
        {
            _storage = storage;
            _languageService = languageService;
        }

        public void LoadChanges(int buildFromStorage, int currentBuild)
        {
            BuildFromStorage = buildFromStorage;
            CurrentBuild = currentBuild;

            // Both ends are inclusive, so stored build 10 and current build 12 yield entries with
            // buildVersion 10, 11 and 12; a stored build above the current one yields an empty
            // array.
            Changes = ChangelogLookup.ChangeLog().Where(o => buildFromStorage <= o.buildVersion && o.buildVersion <= currentBuild).ToArray();
        }
    }
}
