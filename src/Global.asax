<%@ Application Inherits="TestSystem.MvcApplication" %>
