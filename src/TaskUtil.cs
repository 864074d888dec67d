/*
 * Provides awaitable delays that can all be cut short at once: Cancel cancels the shared token
 * source and swaps in a fresh one, so later delays are unaffected.
 */
using System.Threading;
using System.Threading.Tasks;

public static class TaskUtil
{
	private static CancellationTokenSource TokenSource = new();

	public static CancellationToken Token => TokenSource.Token;

	public static void Cancel()
	{
		TokenSource.Cancel();
		TokenSource = new();
	}

	public static Task Delay(float secondsDelay)
		=> Delay((int)(secondsDelay * 1000));

	public static async Task Delay(int milisecondsDelay)
	{
		try
		{
			await Task.Delay(milisecondsDelay, TokenSource.Token);
		}
		catch (TaskCanceledException)
		{
			// TokenSource was cancelled, safe to skip delay
		}
	}
}
