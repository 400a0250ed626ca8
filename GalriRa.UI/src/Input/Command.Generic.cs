using Qualefen.Extensions;
using Qualefen.Input;
using System;
using System.Reflection;

namespace GalriRa.UI.Input;
public class Command<T> : Microsoft.Maui.Controls.Command, ICommand<T>
{
    private static readonly Type s_type = typeof(T);

    internal Command(Action<T> execute) : base(o => ExecuteWhenParameterIsValid(o, execute))
    {
        execute.ThrowIfNull(nameof(execute));
    }

    internal Command(Action<T> execute, Func<T, bool> canExecute)
        : base(o => ExecuteWhenParameterIsValid(o, execute)
        , o => IsValidParameter(o) && canExecute((T)o))
    {
        execute.ThrowIfNull(nameof(execute));
        canExecute.ThrowIfNull(nameof(canExecute));
    }

    /// <summary>
    /// A null parameter is accepted only when T is a reference or nullable type. For
    /// Command&lt;int&gt;, a null parameter is therefore rejected.
    /// </summary>
    private static bool IsValidParameter(object o)
    {
        if (o != null)
        {
            // The parameter is not null, so we check to see whether it is of the proper type
            return o is T;
        }

        // The parameter is null. It is only valid when T is a nullable value type or a reference type.
        return Nullable.GetUnderlyingType(s_type) != null || !s_type.GetTypeInfo().IsValueType;
    }

    /// <summary>
    /// A parameter of the wrong type skips execute without throwing.
    /// </summary>
    private static void ExecuteWhenParameterIsValid(object parameter, Action<T> execute)
    {
        if (IsValidParameter(parameter))
        {
            execute((T)parameter);
        }
    }

    void ICommand.ChangeCanExecute() => ChangeCanExecute();
}
