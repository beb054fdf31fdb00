// Stands in for xml-rpc.net (CookComputing.XmlRpc), which no registry here serves: only the members
// SearchFlickr calls, written from those callers. A call goes as an XML-RPC methodCall over HTTP POST.
// Endpoint: the interface's [XmlRpcUrl], unless the environment variable XMLRPC_URL_OVERRIDE holds
// another address (runs and tests point it at a stand-in on 127.0.0.1).
using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security;
using System.Text;
using System.Xml;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// Address of the service that the methods of a proxy interface call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class XmlRpcUrlAttribute : Attribute
    {
        public XmlRpcUrlAttribute(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    /// <summary>
    /// XML-RPC name of a proxy method. Its parameters go as the members of one struct: the callers all set StructParams.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; private set; }
        public bool StructParams { get; set; }
    }

    /// <summary>
    /// Base of the interfaces XmlRpcProxyGen implements.
    /// </summary>
    public interface IXmlRpcProxy
    {
    }

    /// <summary>
    /// The reply is not an XML-RPC methodResponse.
    /// </summary>
    [Serializable]
    public class XmlRpcException : Exception
    {
        public XmlRpcException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// The service answered with a fault.
    /// </summary>
    [Serializable]
    public class XmlRpcFaultException : XmlRpcException
    {
        public XmlRpcFaultException(string faultString) : base(faultString)
        {
        }
    }

    /// <summary>
    /// Builds an object implementing a proxy interface whose method calls go to the service.
    /// </summary>
    public static class XmlRpcProxyGen
    {
        public static object Create(Type itf)
        {
            return new Proxy(itf).GetTransparentProxy();
        }

        private class Proxy : RealProxy
        {
            private string m_Url;

            public Proxy(Type itf) : base(itf)
            {
                m_Url = Environment.GetEnvironmentVariable("XMLRPC_URL_OVERRIDE");
                if (string.IsNullOrEmpty(m_Url))
                    m_Url = ((XmlRpcUrlAttribute)Attribute.GetCustomAttribute(itf, typeof(XmlRpcUrlAttribute))).Uri;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                try
                {
                    return new ReturnMessage(Call((MethodInfo)call.MethodBase, call.Args), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception e)
                {
                    return new ReturnMessage(e, call);
                }
            }

            private object Call(MethodInfo method, object[] args)
            {
                XmlRpcMethodAttribute attr = (XmlRpcMethodAttribute)Attribute.GetCustomAttribute(method, typeof(XmlRpcMethodAttribute));
                StringBuilder request = new StringBuilder("<?xml version=\"1.0\"?><methodCall><methodName>" + attr.Method + "</methodName><params>");
                ParameterInfo[] parameters = method.GetParameters();
                request.Append("<param><value><struct>");
                for (int i = 0; i < args.Length; i++)
                    request.Append("<member><name>" + parameters[i].Name + "</name>" + Value(args[i]) + "</member>");
                request.Append("</struct></value></param></params></methodCall>");

                string reply;
                using (WebClient web = new WebClient())
                {
                    web.Encoding = Encoding.UTF8;
                    web.Headers[HttpRequestHeader.ContentType] = "text/xml";
                    reply = web.UploadString(m_Url, request.ToString());
                }

                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.LoadXml(reply);
                }
                catch (XmlException e)
                {
                    throw new XmlRpcException("The reply is not XML: " + e.Message, e);
                }
                XmlNode fault = doc.SelectSingleNode("/methodResponse/fault/value/struct");
                if (fault != null)
                    throw new XmlRpcFaultException(Convert.ToString(Member(fault, "faultString")));
                XmlNode value = doc.SelectSingleNode("/methodResponse/params/param/value");
                if (value == null)
                    throw new XmlRpcException("The reply holds neither a value nor a fault.");
                return Convert.ChangeType(Parse(value), method.ReturnType, CultureInfo.InvariantCulture);
            }

            private static string Value(object arg)
            {
                if (arg is int)
                    return "<value><i4>" + arg + "</i4></value>";
                return "<value><string>" + SecurityElement.Escape(Convert.ToString(arg, CultureInfo.InvariantCulture)) + "</string></value>";
            }

            private static object Member(XmlNode structNode, string name)
            {
                return Parse(structNode.SelectSingleNode("member[name='" + name + "']/value"));
            }

            private static object Parse(XmlNode value)
            {
                // A value without a type element is a string; the callers need strings and ints.
                XmlNode typed = value.SelectSingleNode("*");
                if (typed != null && (typed.Name == "i4" || typed.Name == "int"))
                    return int.Parse(typed.InnerText, CultureInfo.InvariantCulture);
                return value.InnerText;
            }
        }
    }
}
