namespace Application.Common.Models;

/// <summary>
/// The outcome of an operation, with the errors of a failure.
/// </summary>
public class ApplicationResult
{
    public bool Succeeded { get; }

    public ApplicationError[] Errors { get; }

    private ApplicationResult(bool succeeded, ApplicationError[] errors)
    {
        Succeeded = succeeded;
        Errors = errors;
    }

    public static ApplicationResult Success => new(true, []);

    public static ApplicationResult Failed(params ApplicationError[] errors) => new(false, errors);
}

public class ApplicationError
{
    public string Code { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;
}
