/*
 * Carries a request id for the error view, shown only when non-empty.
 */
namespace TestSystem.Models;

public class ErrorViewModel
{
    public string RequestId { get; set; }

    public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
}
