/*
 * Carries the layout, the report and the report, source and layout paths through one integration;
 * ReportPath is replaced through with once known.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public record RMxDpIntegrationDto(BaseLayout Layout, UdDocument Report, string ReportPath, string SourcePath, string LayoutPath)
{
    public BaseLayout Layout { get; init; } = Layout;
    public UdDocument Report { get; init; } = Report;
    public string ReportPath { get; init; } = ReportPath;
    public string SourcePath { get; init; } = SourcePath;
    public string LayoutPath { get; init; } = LayoutPath;
}
