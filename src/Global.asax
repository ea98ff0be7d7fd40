<%@ Application Inherits="AutoTask.MvcApplication" %>
