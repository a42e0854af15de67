using System.Collections.Generic;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Data class to handle a request for one or multiple element actions.
/// </summary>
public class ProtocolElementActionRequest
{
    /// <summary>
    /// Element that with has to be renewed.
    /// </summary>
    public ProtocolStructureElement Element { get; set; }

    /// <summary>
    /// Actions that should be performed.
    /// A single request can have multiple actions.
    /// </summary>
    public List<ProtocolElementAction> Actions { get; set; }

    /// <summary>
    /// Priority defines the order and the behavior of the request. Higher priority requests will be handled before lower priority requests. Use <see cref="ProtocolViewActionPriority"/>.
    /// </summary>
    public int Priority { get; set; }

    /// <summary>
    /// A value that could be needed to handle the action properly.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// A subelement id that could be needed to handle the action properly, e.g. specific protocol element option, must not be the option id, could be anything that we need to identify the subelement.
    /// </summary>
    public int? SubElementId { get; set; }

    /// <summary>
    /// The database entity context that may be needed to handle the requested action.
    /// Use "SetExternalProtocolViewEntityContext" to set it.
    /// </summary>
    public Entities Context { get; set; }
    
    /// <summary>
    /// Flag to indicate that the request is currently in progress.
    /// </summary>
    public bool InProgress { get; set; }

    private bool _resolved;
    /// <summary>
    /// Flag to indicate that the request has been resolved.
    /// </summary>
    public bool Resolved
    {
        get
        {
            return this._resolved;
        }
        set
        {
            // Setting true resets Retries to 0. Setting false leaves the retry count as it is.
            this._resolved = value;
            if (this._resolved)
            {
                this.Retries = 0;
            }
        }
    }

    /// <summary>
    /// Number of retries to handle the request.
    /// </summary>
    public int Retries { get; set; }

    /// <summary>
    /// Constructor for the ProtocolElementActionRequest class.
    /// </summary>
    /// <param name="aElement">The element that should be updated.</param>
    /// <param name="aActions">The actions that should be performed on that element.</param>
    /// <param name="aValue">The value that could be needed to execute the action properly.</param>
    /// <param name="aPriority">The priority of the request.</param>
    /// <param name="aSubElementId">The subelement id that could be needed to execute the action properly, e.g. specific protocol element option, must not be the option id, could be anything that we need to identify the subelement.</param>
    public ProtocolElementActionRequest(ProtocolStructureElement aElement, List<ProtocolElementAction> aActions, object aValue, ProtocolViewActionPriority aPriority, Entities aContext = null, int? aSubElementId = null)
    {
        // The given list is stored, not copied. Clearing or changing Actions later also changes
        // the caller's list.
        this.Element = aElement;
        this.Actions = aActions;
        this.Value = aValue;
        // Stores the enum as int. Higher values are handled first.
        this.Priority = (int)aPriority;
        this.Context = aContext;
        this.SubElementId = aSubElementId;
    }

    /// <summary>
    /// Constructor for the ProtocolElementActionRequest class.
    /// </summary>
    /// <param name="aElement">The element that should be updated.</param>
    /// <param name="aAction">The action that should be performed on that element.</param>
    /// <param name="aValue">The value that could be needed to execute the action properly.</param>
    /// <param name="aPriority">The priority of the request.</param>
    /// <param name="aSubElementId">The subelement id that could be needed to execute the action properly, e.g. specific protocol element option, must not be the option id, could be anything that we need to identify the subelement.</param>
    public ProtocolElementActionRequest(ProtocolStructureElement aElement, ProtocolElementAction aAction, object aValue, ProtocolViewActionPriority aPriority, Entities aContext = null, int? aSubElementId = null)
    {
        this.Element = aElement;
        // Builds a new one-element list for the single action.
        this.Actions = [aAction];
        this.Value = aValue;
        this.Priority = (int)aPriority;
        this.Context = aContext;
        this.SubElementId = aSubElementId;
    }

    /// <summary>
    /// Creates a new ProtocolElementActionRequest with the same values as the current one but with a single action.
    /// </summary>
    public ProtocolElementActionRequest CreateSingularRequest(ProtocolElementAction aAction)
    {
        // Lowest only fills the required argument and is overwritten by the initializer with this
        // Priority. Value is the same reference.
        return new(this.Element, aAction, this.Value, ProtocolViewActionPriority.Lowest, this.Context)
        {
            Priority = this.Priority,
            SubElementId = this.SubElementId
        };
    }

    /// <summary>
    /// Disposes of the resources used by the request.
    /// </summary>
    public void Dispose()
    {
        // The class defines Dispose itself. Callers must call it explicitly.
        Dispose(true);
    }

    private bool _disposed;
    /// <summary>
    /// Implement this method to release resources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // This runs before the disposed check, so every call marks the request resolved and resets
        // Retries, even a repeated one.
        this.Resolved = true;

        if (this._disposed)
        {
            return;
        }

        this.Element = null;
        if (this.Actions != null)
        {
            // This empties the list passed to the first constructor as well, since it is the same
            // instance.
            this.Actions.Clear();
        }
        this.Context = null;
        this._disposed = true;
    }
};
