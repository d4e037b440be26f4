<%@ Application Codebehind="Global.asax.cs" Inherits="DorvoTor.WebApiApplication" Language="C#" %>
