/*
 * Contract for running an async delegate in the background, stopping it and checking for data to
 * sync.
 */
using System;
using System.Threading.Tasks;

public interface IBackgroundWorker
{
    Func<Task> BackgroundWork { get; }

    event EventHandler WorkerStopped;

    void StartWorker(Func<Task> backgroundWork);

    void StopWorker();

    Task<bool> IsDataAvailableToSync();
}
