using Xunit;

// The app keeps process-wide state (Xamarin.Forms' Application and DependencyService, the HTTP
// clients' static token expiry), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
