<%@ Application Inherits="SharePointWebServices.Global" %>
