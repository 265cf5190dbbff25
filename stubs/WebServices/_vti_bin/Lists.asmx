<%@ WebService Class="SharePointWebServices.Lists" %>
