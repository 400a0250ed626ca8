/*
 * A setting with two states: a title, a label for each state, which of them is active, and one
 * command for choosing each state.
 */
using Qualefen.Input;

namespace GalriRa.UI.Abstraction.Presentation
{
    public interface ISwitchableSetting
    {
        string Title { get; }

        string State { get; }

        string AlternativeState { get; }

        bool IsStateActive { get; }

        ICommand StateCommand { get; }

        ICommand AlternativeStateCommand { get; }
    }
}
