namespace VelroRia
{
	/// <summary>The file format of ObjectSerializer: BinaryFormatter or XML document.</summary>
	public enum SerializedFormat { Binary, Document }
}
