namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Status of a category (CategoryDto.Status); the code names no value.
    /// </summary>
    public enum CategoryStatus
    {
    }
}
