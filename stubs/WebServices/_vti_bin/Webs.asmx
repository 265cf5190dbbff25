<%@ WebService Class="SharePointWebServices.Webs" %>
