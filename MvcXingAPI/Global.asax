<%@ Application Inherits="MvcXingAPI.MvcApplication" Language="C#" %>
