using System.Windows.Input;

namespace TicTacToeFrontEnd.ViewModels;

/// <summary>
/// A command that hands its parameter to an action; it can always execute.
/// </summary>
public class ParameterCommand : ICommand
{
    private readonly Action<object?> execute;

    public ParameterCommand(Action<object?> execute)
    {
        this.execute = execute;
    }

    public event EventHandler? CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object? parameter) => true;

    public void Execute(object? parameter) => execute(parameter);
}
