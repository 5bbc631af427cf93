using Xunit;

// Date.MinYear and Date.MaxYear are process-wide, and some tests change them for a while.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
