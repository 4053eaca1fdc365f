namespace TicTacToeFrontEnd.ViewModels;

/// <summary>
/// A command that runs an action without a parameter; it can always execute.
/// </summary>
public class RelayCommand : ParameterCommand
{
    public RelayCommand(Action execute) : base(_ => execute())
    {
    }
}
