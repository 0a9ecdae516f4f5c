/*
 * Hands an IDisposable to a Reactive Extensions container and returns it unchanged, so the caller
 * can create and register it in one expression.
 */
using System;
using System.Reactive.Disposables;

namespace FenraLin.Database.Extensions
{
	public static class DisposableExtensions
    {
	    public static IDisposable DisposeWith(this IDisposable disposable, CompositeDisposable compositeDisposable)
	    {
	        compositeDisposable.Add(disposable);
	        return disposable;
	    }

	    /// <summary>
	    /// Assigning SerialDisposable.Disposable disposes whatever disposable it held before.
	    /// </summary>
	    public static IDisposable DisposeWith(this IDisposable disposable, SerialDisposable serialDisposable)
	    {
	        serialDisposable.Disposable = disposable;
	        return disposable;
	    }
	}
}
