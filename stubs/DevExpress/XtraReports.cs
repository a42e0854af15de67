// Stand-in for DevExpress XtraReports (DevExpress.XtraReports.UI), the DevExpress reporting engine.
// DevExpress is not served by NuGet; this file holds only the members the GartetixX code calls.
using System;

namespace DevExpress.XtraReports.UI
{
    /// <summary>Binds a control property to an expression, evaluated on an event.</summary>
    public class BasicExpressionBinding
    {
        public BasicExpressionBinding(string propertyName, string expression)
        {
            this.PropertyName = propertyName;
            this.Expression = expression;
        }

        public string PropertyName { get; set; }

        public string Expression { get; set; }
    }

    /// <summary>An expression binding with the event it is evaluated on ("BeforePrint" by default).</summary>
    public class ExpressionBinding : BasicExpressionBinding
    {
        public ExpressionBinding(string propertyName, string expression)
            : this("BeforePrint", propertyName, expression)
        {
        }

        public ExpressionBinding(string eventName, string propertyName, string expression)
            : base(propertyName, expression)
        {
            this.EventName = eventName;
        }

        public string EventName { get; set; }
    }

    /// <summary>A named style that report controls can share.</summary>
    public class XRControlStyle : IDisposable
    {
        public string Name { get; set; }

        public void Dispose()
        {
        }
    }
}
