namespace QuaviNia.XTime.SportAnalyse.Dtos;

/// <summary>
/// Base of the requests that page by a 1-based page index and a page size.
/// </summary>
public class PageRequestDto
{
    /// <summary>
    /// 1-based page number.
    /// </summary>
    public int PageIndex { get; set; } = 1;

    public int PageSize { get; set; } = 10;

    /// <summary>
    /// Rows before the page: (PageIndex - 1) * PageSize.
    /// </summary>
    public int GetSkipCount()
    {
        return (PageIndex - 1) * PageSize;
    }
}
