// Stand-in for the robot controller's model server: the real one runs on the controller.
namespace BelneVel.KRCModel.Robot.Variables
{
	/// <summary>
	/// One kernel variable; every write raises Changed.
	/// </summary>
	public class VariableInfo
	{
		readonly string name;
		object rawValue;

		public VariableInfo(string name, object rawValue)
		{
			this.name = name;
			this.rawValue = rawValue;
		}

		public event System.EventHandler Changed;

		public string Name {
			get { return name; }
		}

		public object RawValue {
			get { return rawValue; }
			set {
				rawValue = value;
				if( Changed != null ) {
					Changed(this, System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Converts the value's text, base 16 when hex; throws when it is not a number.
		/// </summary>
		public int ConvertToInt32(bool hex)
		{
			string text = System.Convert.ToString(rawValue, System.Globalization.CultureInfo.InvariantCulture);
			return System.Convert.ToInt32(text, hex ? 16 : 10);
		}
	}
}
