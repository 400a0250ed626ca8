using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Qualefen.Attributes;

namespace Qualefen.Extensions
{
    public static class CommandExtensions
    {
        /// <summary>
        /// Executes the command if <see cref="ICommand.CanExecute(object)"/>. Returns whether execute was called
        /// on the command.
        /// </summary>
        public static bool TryExecute(this ICommand command, object parameter = null)
        {
            // Throws ArgumentNullException naming the caller's expression before CanExecute is
            // reached.
            command.ThrowIfNull();

            // CanExecute is read once and that same value decides both the call and the result, so
            // a later change during Execute does not alter the return.
            bool canExecute = command.CanExecute(parameter);

            if (canExecute)
            {
                command.Execute(parameter);
            }

            return canExecute;
        }
    }
}
