using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Defines endpoint binding configuration exposed by <see cref="DynamicProxyOptionsDialog"/>.
    /// </summary>
    [XmlInclude(typeof(BaiscBindingOptions))]
    [XmlInclude(typeof(WsBindingOptions))]
    [XmlInclude(typeof(CustomBindingOptions))]
    public abstract class DynamicProxyBindingOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicProxyBindingOptions"/> class.
        /// </summary>
        public DynamicProxyBindingOptions()
        {
            this.ApplyDefaultValues();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicProxyBindingOptions"/> class.
        /// </summary>
        /// <param name="endPoint">The end point.</param>
        public DynamicProxyBindingOptions(ServiceEndpoint endPoint):this()
        {
        }

        /// <summary>
        /// Gets or sets OpenTimeout as a string, for use in persisting to an xml file.
        /// </summary> 
        [Browsable(false)]
        [XmlElement("OpenTimeout")]
        public string XmlOpenTimeout
        {
            get { return OpenTimeout.ToString(); }
            set { OpenTimeout = TimeSpan.Parse(value); }
        }

        /// <summary>
        /// Gets or sets CloseTimeout as a string, for use in persisting to an xml file.
        /// </summary> 
        [Browsable(false)]
        [XmlElement("CloseTimeout")]
        public string XmlCloseTimeout
        {
            get { return CloseTimeout.ToString(); }
            set { CloseTimeout = TimeSpan.Parse(value); }
        }

        /// <summary>
        /// Gets or sets ReceiveTimeout as a string, for use in persisting to an xml file.
        /// </summary>
        [Browsable(false)]
        [XmlElement("ReceiveTimeout")]
        public string XmlReceiveTimeout
        {
            get { return ReceiveTimeout.ToString(); }
            set { ReceiveTimeout = TimeSpan.Parse(value); }
        }
        
        /// <summary>
        /// Gets or sets SendTimeout as a string, for use in persisting to an xml file.
        /// </summary>
        [Browsable(false)]
        [XmlElement("SendTimeout")]
        public string XmlSendTimeout
        {
            get { return SendTimeout.ToString(); }
            set { SendTimeout = TimeSpan.Parse(value); }
        }

        /// <summary>
        /// Gets or sets OpenTimeout for the endpoint binding.
        /// </summary>
        [XmlIgnore]
        [DefaultValue(typeof(TimeSpan), "00:01:00")]
        public TimeSpan OpenTimeout { get; set; }

        /// <summary>
        /// Gets or sets CloseTimeout for the endpoint binding.
        /// </summary>
        [XmlIgnore]
        [DefaultValue(typeof(TimeSpan), "00:01:00")]
        public TimeSpan CloseTimeout { get; set; }

        /// <summary>
        /// Gets or sets ReceiveTimeout for the endpoint binding.
        /// </summary>
        [XmlIgnore]
        [DefaultValue(typeof(TimeSpan), "00:10:00")]
        public TimeSpan ReceiveTimeout { get; set; }

        /// <summary>
        /// Gets or sets SendTimeout for the endpoint binding.
        /// </summary>
        [XmlIgnore]
        [DefaultValue(typeof(TimeSpan), "00:01:00")]
        public TimeSpan SendTimeout { get; set; }

        /// <summary>
        /// Configures the binding.
        /// </summary>
        /// <param name="binding">The binding.</param>
        public virtual void ConfigureBinding(ref Binding binding, string address = null)
        {
            // Set Timeouts. 

            if (!OpenTimeout.Equals(this.GetDefaultValue<DynamicProxyBindingOptions, TimeSpan>(x => x.OpenTimeout)))
            {
                binding.OpenTimeout = OpenTimeout;
            }

            if (!CloseTimeout.Equals(this.GetDefaultValue<DynamicProxyBindingOptions, TimeSpan>(x => x.CloseTimeout)))
            {
                binding.CloseTimeout = CloseTimeout;
            }

            if (!ReceiveTimeout.Equals(this.GetDefaultValue<DynamicProxyBindingOptions, TimeSpan>(x => x.ReceiveTimeout)))
            {
                binding.ReceiveTimeout = ReceiveTimeout;
            }

            if (!SendTimeout.Equals(this.GetDefaultValue<DynamicProxyBindingOptions, TimeSpan>(x => x.SendTimeout)))
            {
                binding.SendTimeout = SendTimeout;
            }
        }
    }

    /// <summary>
    /// Defines basic binding configuration exposed by <see cref="DynamicProxyOptionsDialog"/>.
    /// </summary>
    public abstract class ServiceBaseBindingOptions : DynamicProxyBindingOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceBaseBindingOptions"/> class.
        /// </summary>
        public ServiceBaseBindingOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceBaseBindingOptions"/> class.
        /// </summary>
        /// <param name="endPoint">The end point.</param>
        public ServiceBaseBindingOptions(ServiceEndpoint endPoint):base(endPoint)
        {
        }

        /// <summary>
        /// Gets or sets the maximum message received size.
        /// </summary>
        [DefaultValue(typeof(long), "65536")]
        public long MaxMessageReceivedSize { get; set; }

        /// <summary>
        /// Gets or sets the maximum pool size.
        /// </summary>
        [DefaultValue(typeof(long), "524288")]
        public long MaxBufferPoolSize { get; set; }
    }

    /// <summary>
    /// Defines basic http binding configuration exposed by <see cref="DynamicProxyOptionsDialog"/>.
    /// </summary>
    public class BaiscBindingOptions : ServiceBaseBindingOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaiscBindingOptions"/> class.
        /// </summary>
        public BaiscBindingOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaiscBindingOptions"/> class.
        /// </summary>
        /// <param name="endPoint">The end point.</param>
        public BaiscBindingOptions(ServiceEndpoint endPoint) : base(endPoint)
        {
        }

        /// <summary>
        /// Gets or sets the maximum size of the buffer.
        /// </summary>
        public int MaxBufferSize
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the maximum size of the buffer receive.
        /// </summary>
        public int MaxBufferReceiveSize
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the transfer mode.
        /// </summary>
        public TransferMode TransferMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the security mode.
        /// </summary>
        public BasicHttpSecurityMode Mode
        {
            get;
            set;
        }
    
        /// <summary>
        /// Gets or sets the type of the message client credential.
        /// </summary>
        public MessageCredentialType MessageClientCredentialType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the proxy credential.
        /// </summary>
        public HttpProxyCredentialType ProxyCredentialType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the realm.
        /// </summary>
        public string Realm
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the transport client credential.
        /// </summary>
        public PeerTransportCredentialType TransportCredentialType
        {
            get;
            set;
        }

        /// <summary>
        /// Configures the binding.
        /// </summary>
        /// <param name="binding">The binding.</param>
        public override void ConfigureBinding(ref Binding binding, string address = null)
        {
            base.ConfigureBinding(ref binding);

            var basicBinding = binding as BasicHttpBinding;

            if (basicBinding != null)
            {
                // We intentionally expose only BasicAuthSecurity configuration
                basicBinding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                basicBinding.Security.Transport.ClientCredentialType = 
                    HttpClientCredentialType.Basic;
                basicBinding.Security.Message.ClientCredentialType = 
                    BasicHttpMessageCredentialType.UserName;

                // Set Reader Quotas Parameters
                basicBinding.MaxReceivedMessageSize = MaxMessageReceivedSize;
                if (basicBinding.TransferMode == System.ServiceModel.TransferMode.Buffered)
                {
                    basicBinding.MaxBufferSize = (int) MaxMessageReceivedSize;
                }

                // If the address start with https, inforce transport security mode!
                if (address != null && 
                    address.StartsWith("https", Selmerel.Core.JaldaLinContext.CaseInsensitiveStringComparison))
                {
                    basicBinding.Security.Mode = BasicHttpSecurityMode.Transport;
                } 
            }
        }
    }

    /// <summary>
    /// Defines basic http binding configuration exposed by <see cref="DynamicProxyOptionsDialog"/>.
    /// </summary>
    public class WsBindingOptions : ServiceBaseBindingOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WsBindingOptions"/> class.
        /// </summary>
        public WsBindingOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WsBindingOptions"/> class.
        /// </summary>
        /// <param name="endPoint">The end point.</param>
        public WsBindingOptions(ServiceEndpoint endPoint)
            : base(endPoint)
        {
        }
    }

    /// <summary>
    /// Defines custom binding configuration exposed by <see cref="DynamicProxyOptionsDialog"/>.
    /// </summary>
    public class CustomBindingOptions : ServiceBaseBindingOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomBindingOptions"/> class.
        /// </summary>
        public CustomBindingOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomBindingOptions"/> class.
        /// </summary>
        /// <param name="endPoint">The end point.</param>
        public CustomBindingOptions(ServiceEndpoint endPoint)
            : base(endPoint)
        {
        }
    }

}
