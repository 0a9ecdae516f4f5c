/*
 * Exposes an observable stream that publishes lists of salary types for selection.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using FenraLin.Database.Models;

namespace FenraLin.Database.Streams
{
    public interface ISelectableType
    {
        IObservable<List<SalaryType>> Selectables { get; }
    }
}
