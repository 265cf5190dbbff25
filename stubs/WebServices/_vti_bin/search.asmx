<%@ WebService Class="SharePointWebServices.QueryService" %>
