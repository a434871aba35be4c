<%@ Page Language="C#" AutoEventWireup="true" Inherits="LANDETRO.WebMonitor.UI.ReportViewer" %>
<%@ Register Assembly="Stubs" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<%-- The report viewer page (code in ReportViewer.cs): query reportId, reportName,
     dashboardReport, reportType. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Report</title>
    <style type="text/css">
        body { font-family: Arial, Helvetica, sans-serif; font-size: 13px; }
        .report-table { border-collapse: collapse; margin-bottom: 12px; }
        .report-table th, .report-table td { border: 1px solid #c8d2dc; padding: 2px 6px; }
        .report-table caption { font-weight: bold; text-align: left; }
        .error { color: #b00; }
    </style>
</head>
<body>
    <form id="mainForm" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="errorLabel" runat="server" CssClass="error" Visible="false" />
        <rsweb:ReportViewer ID="ReportViewerControl" runat="server" Width="100%" />
    </form>
</body>
</html>
