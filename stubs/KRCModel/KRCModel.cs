// Stand-in for the robot controller's model server: the real one runs on the controller.
namespace BelneVel.KRCModel
{
	/// <summary>
	/// Model handed to controls that are attached to the controller.
	/// </summary>
	public interface IKRCModel
	{
	}

	/// <summary>
	/// Model server; supplies its robot through IServiceProvider.
	/// </summary>
	public class RoboterModelServer : IKRCModel, System.IServiceProvider
	{
		readonly Robot.RobotInformationModel robot = new Robot.RobotInformationModel();

		/// <summary>
		/// Returns the robot for IRobot, null for any other type.
		/// </summary>
		public object GetService(System.Type serviceType)
		{
			if( serviceType == typeof(Robot.IRobot) ) {
				return robot;
			}
			return null;
		}
	}
}
