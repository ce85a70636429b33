using Xunit;

// The app, the Android stand-in and the gestures keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
