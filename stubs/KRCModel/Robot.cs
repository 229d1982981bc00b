// Stand-in for the robot controller's model server: the real one runs on the controller.
namespace BelneVel.KRCModel.Robot
{
	using BelneVel.KRCModel.Robot.Variables;

	/// <summary>
	/// Robot information of the model server.
	/// </summary>
	public interface IRobot
	{
		KRLVariableCollection KRLVariables { get; }
	}

	/// <summary>
	/// Robot holding the declared kernel variables.
	/// </summary>
	public class RobotInformationModel : IRobot
	{
		readonly KRLVariableCollection krlVariables = new KRLVariableCollection();

		public KRLVariableCollection KRLVariables {
			get { return krlVariables; }
		}
	}

	/// <summary>
	/// Kernel variables by name; an unknown name throws.
	/// </summary>
	public class KRLVariableCollection : System.Collections.ObjectModel.KeyedCollection<string, VariableInfo>
	{
		protected override string GetKeyForItem(VariableInfo item)
		{
			return item.Name;
		}
	}
}
