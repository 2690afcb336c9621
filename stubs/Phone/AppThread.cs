// Stand-in for the phone's main (UI) thread: one thread that runs posted work in order. It is the
// SynchronizationContext of that thread and MAUI's dispatcher for it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Phone;

public sealed class AppThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
	[ThreadStatic] static AppThread? current;

	readonly BlockingCollection<Action> queue = new();
	readonly Thread thread;

	/// <summary>Where an error that escapes posted work is reported.</summary>
	public Action<Exception> OnError { get; set; } = e => Console.WriteLine($"error: {e.Message}");

	public AppThread()
	{
		thread = new Thread(Loop) { IsBackground = true, Name = "app" };
		thread.Start();
	}

	void Loop()
	{
		current = this;
		SetSynchronizationContext(this);
		foreach (var work in queue.GetConsumingEnumerable())
		{
			try { work(); }
			catch (Exception e) { OnError(e); }
		}
	}

	/// <summary>Runs the work on the app thread and waits for it; its error is thrown here.</summary>
	public void Run(Action work)
	{
		Exception? error = null;
		using var done = new ManualResetEventSlim();
		queue.Add(() => { try { work(); } catch (Exception e) { error = e; } finally { done.Set(); } });
		done.Wait();
		if (error != null)
			throw error;
	}

	/// <summary>Waits until the work that is ready to run has run, chained work included.</summary>
	public void Settle()
	{
		do Run(() => { });
		while (queue.Count > 0);
	}

	public void Stop() => queue.CompleteAdding();

	public override void Post(SendOrPostCallback d, object? state) => Dispatch(() => d(state));

	public override void Send(SendOrPostCallback d, object? state) => Run(() => d(state));

	public bool IsDispatchRequired => Thread.CurrentThread != thread;

	public bool Dispatch(Action action)
	{
		try
		{
			queue.Add(action);
			return true;
		}
		catch (InvalidOperationException)
		{
			return false; // the phone has been switched off
		}
	}

	public bool DispatchDelayed(TimeSpan delay, Action action)
	{
		_ = Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
		return true;
	}

	// Nothing in the app asks for a dispatcher timer.
	public IDispatcherTimer CreateTimer() => throw new NotSupportedException("The stand-in phone has no dispatcher timer.");

	public IDispatcher? GetForCurrentThread() => current;
}
