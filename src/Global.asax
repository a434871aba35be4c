<%@ Application Codebehind="Global.asax.cs" Inherits="LANDETRO.WebMonitor.UI.MvcApplication" Language="C#" %>
