/// <summary>
/// The option the program was started with, handed on to the validator, the review panel and the
/// instance editor.
/// </summary>
public enum ConfigurationOptions
{
    Review,
    Validate,
    Columns
}
