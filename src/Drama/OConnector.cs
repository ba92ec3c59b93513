/*
 * Connector fixed to object types on both sides, forwarding optional exits to its base.
 */
namespace Drama {
  class OConnector : Connector<object, object> {
    public OConnector(Connector<object, object>.Exits e = null) : base(e) { }
  }
}
