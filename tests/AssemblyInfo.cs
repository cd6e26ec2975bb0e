using Xunit;

// Mono's Windows Forms is not safe to start from several threads at once, and the tests of 001
// and 002 create forms, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
