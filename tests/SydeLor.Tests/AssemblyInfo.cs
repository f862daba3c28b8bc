// WinForms tests under Mono crash libgdiplus when run in parallel.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
