namespace PMS.Shared.Core.DTOs.Shared
{
    /// <summary>
    /// Outcome of a backend call; a failure carries its error text instead of throwing.
    /// </summary>
    public class PMSResult
    {
        public bool IsSuccessfull { get; init; }
        public bool IsFaulty => !IsSuccessfull;
        public string ErrorText { get; init; } = string.Empty;

        public static PMSResult Success() => new() { IsSuccessfull = true };
        public static PMSResult<T> Fail<T>(string errorText = "") => new() { ErrorText = errorText };
    }

    public class PMSResult<T> : PMSResult
    {
        public T Value { get; init; } = default!;
    }

    public static class PMSResultExtensions
    {
        public static PMSResult<T> ToPMSSuccess<T>(this T value) => new() { IsSuccessfull = true, Value = value };
    }
}
