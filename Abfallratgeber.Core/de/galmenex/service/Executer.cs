using System;
using System.Threading;
using System.Threading.Tasks;

namespace de.galmenex.service;

/// <summary>
/// Only the latest request's action runs, once delay ms pass with no newer call; calls at 0 and 200
/// ms with delay 300 run it once, near 500 ms.
/// </summary>
public class Executer {
    private CancellationTokenSource _debounceCancellationTokenSource;
    private CancellationTokenSource _continuationCancellationTokenSource;
    private Task? _debounceTask;

    public void Debouncer(int delay, Action? action) {
        // Cancel any ongoing debounce task
        if (_debounceTask != null) {
            _debounceCancellationTokenSource.Cancel(); // Signal to cancel debounce
            _continuationCancellationTokenSource.Cancel(); // Signal to cancel continuation
            _debounceTask = null; // Clear the reference
        }

        // Initialize new CancellationTokenSources
        var debounceCancellationTokenSource = _debounceCancellationTokenSource = new CancellationTokenSource();
        var continuationCancellationTokenSource = _continuationCancellationTokenSource = new CancellationTokenSource();

        // Start a new debounce task
        _debounceTask = Task.Delay(delay, _debounceCancellationTokenSource.Token)
            .ContinueWith((task) => {
                // The continuation runs whether the delay finished or was canceled, so this check
                // is what keeps a superseded action from running.
                if (!debounceCancellationTokenSource.IsCancellationRequested &&
                    !continuationCancellationTokenSource.IsCancellationRequested) {
                    // Execute the callback if no cancellation was requested
                    action?.Invoke();
                }

                // Reset the debounce task, unless a newer call replaced it, and dispose this call's
                // CancellationTokenSource
                if (_debounceCancellationTokenSource == debounceCancellationTokenSource)
                    _debounceTask = null;
                debounceCancellationTokenSource.Dispose();
            }, _continuationCancellationTokenSource.Token); // Chain continuation on the debounce task
    }
}
