using Xunit;

// the stand-in farm is global state and WinForms wants one thread: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]
