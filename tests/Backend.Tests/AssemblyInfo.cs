// The tests share the backend's database file and the pipe name, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
