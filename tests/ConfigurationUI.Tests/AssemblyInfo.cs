// The tests change the current folder, which the tool writes its settings to, so they run one at
// a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
