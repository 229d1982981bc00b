namespace BelneVel.VarStatKey.Tests
{
	using Xunit;

	using BelneVel.KRCModel;
	using BelneVel.KRCModel.Robot;
	using BelneVel.KRCModel.Robot.Variables;

	/// <summary>
	/// VarRangeStatKey bound to the model server stand-in as a host binds it.
	/// </summary>
	public class VarRangeStatKeyTests
	{
		readonly RoboterModelServer model = new RoboterModelServer();
		readonly VariableInfo counter = new VariableInfo("COUNTER", 0);
		readonly VarRangeStatKey key = new VarRangeStatKey();

		public VarRangeStatKeyTests()
		{
			((IRobot)model.GetService(typeof(IRobot))).KRLVariables.Add(counter);
			key.MinValue = 0;
			key.MaxValue = 5;
		}

		/// <summary>
		/// Name, then model, then a write: the write raises Changed, which is what makes the key
		/// show the start value and raise ValueChanged once.
		/// </summary>
		void Bind( int start )
		{
			key.KernelVar = "COUNTER";
			key.SetModel(model);
			counter.RawValue = start;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void BindsInEitherOrder( bool modelFirst )
		{
			Assert.Equal("", key.KernelVar);
			if( modelFirst ) {
				key.SetModel(model);
				key.KernelVar = "COUNTER";
			}
			else {
				key.KernelVar = "COUNTER";
				key.SetModel(model);
			}
			counter.RawValue = 2;
			Assert.Equal("COUNTER", key.KernelVar);
			Assert.Equal("2", key.Text);
		}

		[Fact]
		public void UnknownNameThrowsAndIsCleared()
		{
			key.SetModel(model);
			// A name missing from KRLVariables must throw with this message and leave KernelVar
			// empty; the later SetModel must not throw.
			System.ApplicationException e = Assert.ThrowsAny<System.ApplicationException>(() => key.KernelVar = "NOPE");
			Assert.Equal("Defined Kernel Var NOPE is unknown", e.Message);
			Assert.Equal("", key.KernelVar);
			key.SetModel(model);
		}

		[Fact]
		public void EmptyNameUnbinds()
		{
			Bind(3);
			// After unbinding, writing 4 leaves Text at "3" and Value reads 0.
			key.KernelVar = "";
			counter.RawValue = 4;
			Assert.Equal("", key.KernelVar);
			Assert.Equal("3", key.Text);
			Assert.Equal(0, key.Value);
		}

		[Fact]
		public void ShowsEachChange()
		{
			int raised = 0;
			key.ValueChanged += delegate { raised++; };
			Bind(3);
			Assert.Equal("3", key.Text);
			Assert.Equal(3, key.Value);
			Assert.Equal(1, raised);
		}

		[Fact]
		public void StepsAndClicksLeft()
		{
			System.Collections.Generic.List<System.Windows.Forms.MouseButtons> seen = new System.Collections.Generic.List<System.Windows.Forms.MouseButtons>();
			key.MouseDown += (sender, e) => seen.Add(e.Button);
			key.MouseUp += (sender, e) => seen.Add(e.Button);
			Bind(2);
			// Each press steps by one, 2 to 3 and back to 2, and each press or release also raises
			// a left-button mouse event, four in all.
			key.KeyDown(true);
			key.KeyUp(true);
			Assert.Equal(3, counter.RawValue);
			key.KeyDown(false);
			key.KeyUp(false);
			Assert.Equal(2, counter.RawValue);
			Assert.Equal("2", key.Text);
			Assert.All(seen, button => Assert.Equal(System.Windows.Forms.MouseButtons.Left, button));
			Assert.Equal(4, seen.Count);
		}

		[Fact]
		public void StepStopsAtRange()
		{
			// No write follows binding here, so the key must take 4 from the variable when bound.
			counter.RawValue = 4;
			key.KernelVar = "COUNTER";
			key.SetModel(model);
			key.KeyDown(true);
			Assert.Equal(5, counter.RawValue);
			key.KeyDown(true);
			Assert.Equal(5, counter.RawValue);
			counter.RawValue = 0;
			key.KeyDown(false);
			Assert.Equal(0, counter.RawValue);
		}

		[Fact]
		public void ValueWritesWithinRange()
		{
			Assert.Equal(0, key.Value);
			counter.RawValue = 3;
			key.KernelVar = "COUNTER";
			key.SetModel(model);
			key.Value = 0;
			Assert.Equal(0, counter.RawValue);
			key.Value = 4;
			Assert.Equal(4, counter.RawValue);
			// 0 and 4 are accepted, but 6 exceeds MaxValue 5, so the write throws and the counter
			// keeps 4.
			System.ApplicationException e = Assert.ThrowsAny<System.ApplicationException>(() => key.Value = 6);
			Assert.Equal("Value6 out of Range(0,5)", e.Message);
			Assert.Equal(4, counter.RawValue);
		}

		[Fact]
		public void UnreadableValueIsMinValueAndTraced()
		{
			System.IO.StringWriter log = new System.IO.StringWriter();
			System.Diagnostics.TraceListener listener = new System.Diagnostics.TextWriterTraceListener(log);
			System.Diagnostics.Trace.Listeners.Add(listener);
			try {
				key.MinValue = 1;
				// "x" fails ConvertToInt32, so Value falls back to MinValue 1 and a trace line is
				// written.
				counter.RawValue = "x";
				key.KernelVar = "COUNTER";
				key.SetModel(model);
				Assert.Equal(1, key.Value);
			}
			finally {
				// Trace.Listeners is process-wide, so the listener is removed even when an
				// assertion fails.
				System.Diagnostics.Trace.Listeners.Remove(listener);
			}
			Assert.Contains("VarRangeStatKey Value: COUNTER", log.ToString());
		}

		[Fact]
		public void DisposeUnhooks()
		{
			int raised = 0;
			Bind(1);
			key.ValueChanged += delegate { raised++; };
			key.Dispose();
			counter.RawValue = 2;
			Assert.Equal(0, raised);
		}
	}
}
