namespace BelneVel.VarStatKey.Example
{
	using BelneVel.KRCModel;
	using BelneVel.KRCModel.Robot;
	using BelneVel.KRCModel.Robot.Variables;

	/// <summary>
	/// Hosts one VarRangeStatKey bound to COUNTER of the model server stand-in.
	/// </summary>
	static class Program
	{
		[System.STAThread]
		static void Main()
		{
			RoboterModelServer model = new RoboterModelServer();
			VariableInfo counter = new VariableInfo("COUNTER", 0);
			((IRobot)model.GetService(typeof(IRobot))).KRLVariables.Add(counter);

			VarRangeStatKey key = new VarRangeStatKey();
			key.MinValue = 0;
			key.MaxValue = 5;
			key.KernelVar = "COUNTER";
			key.SetModel(model);
			key.ValueChanged += delegate {
				System.Console.WriteLine("COUNTER = " + key.Value);
			};
			// The kernel reports the starting value, so the button shows it and it is printed.
			counter.RawValue = counter.RawValue;

			System.Windows.Forms.Form form = new System.Windows.Forms.Form();
			form.Text = "VarRangeStatKey";
			form.Controls.Add(key);
			System.Windows.Forms.Application.Run(form);
		}
	}
}
