/*
 * A WCF contract exposes AddError as an HTTP POST to Error/Add. It takes and returns bare XML
 * bodies that map directly to XElement.
 */
using System;
using System.ServiceModel;
using System.Xml.Linq;

namespace CyvoLio
{
    [ServiceContract]
    public interface IErrorLogService
    {
        [System.ServiceModel.Web.WebInvoke(Method = "POST",
            UriTemplate = "Error/Add",
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Xml,
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml)]

        [OperationContract]
        XElement AddError(XElement _error);
    }


}
