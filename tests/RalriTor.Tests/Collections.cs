using Xunit;

// Tests that start a MainForm change the process's working directory (where the program keeps
// its settings), so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
