/*
 * Plain data holders that describe an event as a string plus an array of named, typed data fields.
 */
namespace AlertLib.EventLogDefinitionRepository
{
    public  class EventData
    {
        public string DataName { get; set; }
        public string DataType { get; set; }
    }
    
    public class EventDefinition
    {
        public string EventString { get; set; }
        public EventData[] EventData { get; set; }
    }
}
