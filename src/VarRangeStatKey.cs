namespace BelneVel.VarStatKey
{
	using System.Windows.Forms;

	using BelneVel.KRCModel;
	using BelneVel.KRCModel.Robot;
	using BelneVel.KRCModel.Robot.Variables;

	/// <summary>
	/// Button stepping an integer kernel variable within a range.
	/// </summary>
	public class VarRangeStatKey : System.Windows.Forms.Button
	{
		const string ClientID = "VarStatKey";
		IRobot robot = null;				// RobotInformationModel
		int minValue;
		int maxValue;
		int currentValue;
		string krlVariableName;				// name of KLR Kernel variable
		VariableInfo krlVariable = null;

		/// <summary>
		/// Default Contructor
		/// </summary>
		public VarRangeStatKey()
		{
			// This button should never be selectable
			SetStyle( ControlStyles.Selectable, false );
			// StandardClick keeps Click raised from the mouse messages although the button cannot
			// take focus.
			SetStyle( ControlStyles.StandardClick, true );

			TextAlign = System.Drawing.ContentAlignment.TopCenter;
			ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
		}

		/// <summary>
		/// Extention Interface Method called when RoboterModelServer is attached
		/// </summary>
		public void SetModel(IKRCModel model)
		{  
			// The model must implement IServiceProvider and supply an IRobot, otherwise the cast
			// throws.
			robot = (IRobot)((System.IServiceProvider)model).GetService(typeof(IRobot));
			if( IsKrlVariableNameValid() ) {
				krlVariable = robot.KRLVariables[krlVariableName];
				CreateSetInfo();
			}
		}

		public int MinValue {
			get { return minValue; }
			set { minValue = value; }
		}

		public int MaxValue {
			get { return maxValue; }
			set { maxValue = value; }
		}


		/// <summary>
		/// Set/Get Value Ram
		/// <summary>
		public int Value {
			get {
				int v;
				try {
					if( krlVariable != null ) {
						v = krlVariable.ConvertToInt32(false);
					}
					else {
						v = minValue;
					}
				}
				catch( System.Exception e ){
					if (TraceSwitches.General.TraceWarning) {
						System.Diagnostics.Trace.WriteLine(
							"VarRangeStatKey Value: " + krlVariableName,
							e.Message);
					}
					// A read failure falls back to minValue, so callers get a value in range
					// instead of an exception.
					v = minValue;
				}
				return v;
			}
			set {
				// Throws VarStatKeyException before any write when the value lies outside
				// minValue..maxValue, both ends included.
				CheckRange(value);
				SetKernelVariable(value);
			}
		}

		/// <summary>
		/// Set/Get KRL Variable Name
		/// <summary>
		public string KernelVar {
			get {
				if( krlVariable != null ) {
					return krlVariable.Name;
				}
				else {
					return "";
				}
			}
			set {
				if( krlVariable != null ) {
					if( krlVariable.Name == value ) {
						return;
					}
					// Unhooks the old variable's Changed handler before the name is replaced, so
					// the old variable no longer updates this button.
					DestroySetInfo();
				}
				krlVariableName = value;
				// Without a model the name is only stored; SetModel resolves it later.
				if( robot != null) {
					if( IsKrlVariableNameValid() ) {
						try {
							krlVariable = robot.KRLVariables[krlVariableName];
							CreateSetInfo();
						}
						catch( System.Exception e ) {
							// The name is cleared so a later SetModel does not retry a variable
							// the kernel rejected.
							krlVariableName = "";
							krlVariable = null;
							throw new VarStatKeyException(
								"Defined Kernel Var " + value + " is unknown", e);
						}
					}
					else {
						krlVariable = null;
					}
				}
			}
		}

		/// <summary>
		/// Check for not empty
		/// <summary>
		bool IsKrlVariableNameValid()
		{
			if( krlVariableName != null && krlVariableName.Length > 0 ) {
				return true;
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// Testdriver, imitiate a MouseDown Event
		/// <summary>
		public void KeyDown( bool second )
		{
			if( second ) {
				this.OnMouseDown( new System.Windows.Forms.MouseEventArgs (System.Windows.Forms.MouseButtons.Right,0,0,0,0) );
			}
			else {
				this.OnMouseDown( new System.Windows.Forms.MouseEventArgs (System.Windows.Forms.MouseButtons.Left,0,0,0,0) );
			}
		}


		/// <summary>
		/// Testdriver, imitiate a MouseUp Event
		/// <summary>
		public void KeyUp( bool second )
		{
			// Always reports a left release regardless of the argument, since OnMouseUp maps every
			// button to Left anyway.
			this.OnMouseUp( new System.Windows.Forms.MouseEventArgs (System.Windows.Forms.MouseButtons.Left,0,0,0,0) );
		}


		/// <summary>
		/// Registers kernel set info
		/// <summary>
		void CreateSetInfo()
		{
			if( krlVariable != null ) {
				try {
					// Subscribing is what keeps Text, currentValue and ValueChanged in step with
					// the kernel variable.
					krlVariable.Changed += new System.EventHandler(this.OnSetInfo);
				}
				catch( System.Exception e ) {
					if (TraceSwitches.General.TraceError) {
						System.Diagnostics.Trace.Fail("VarStatKey CreateSetInfo", e.Message);
					}
					throw new VarStatKeyException("Creating   SetInfo  failed", e);
				}
				currentValue = Value;
			}
		}

		/// <summary>
		/// overriden Dispose, to release all resources
		/// <summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing ) {
				// Unhooks from the kernel variable so its Changed event no longer reaches this
				// disposed control.
				DestroySetInfo();
			}
			base.Dispose (disposing);
		}


		/// <summary>
		/// Generate "Clicked" by LeftMouseButtonUp
		/// <summary>
		protected override void OnMouseUp (MouseEventArgs e)
		{
			// generate behave as a left click, independently of keyboard style 
			MouseEventArgs b = new MouseEventArgs(MouseButtons.Left, e.Clicks, e.X, e.Y, e.Delta);
			base.OnMouseUp(b);
		}


		/// <summary>
		/// Handle MouseDown, Process Up/Down Arrow Button
		/// <summary>
		protected override void OnMouseDown (MouseEventArgs e)
		{
			switch( e.Button ) {
			case MouseButtons.Left:
				DecrementKernelVar();
				break;
			case MouseButtons.Right:
				IncrementKernelVar();
				break;
			}

			// generate behave as a left click, independently of keyboard style 
			MouseEventArgs b = new MouseEventArgs(MouseButtons.Left, e.Clicks, e.X, e.Y, e.Delta);
			base.OnMouseDown(b);
		}


		void CheckRange( int val )
		{
			if( val>maxValue || val<minValue ) {
				throw new VarStatKeyException(
					"Value" + val.ToString(System.Globalization.CultureInfo.InvariantCulture) +
					" out of Range(" +
					minValue.ToString(System.Globalization.CultureInfo.InvariantCulture) +
					"," +
					maxValue.ToString(System.Globalization.CultureInfo.InvariantCulture) +
					")");
			}
		}

		public event System.EventHandler ValueChanged;

		void RaiseValueChanged()
		{
			if (ValueChanged != null) {
				ValueChanged(this, System.EventArgs.Empty);
			}
		}
		

		/// <summary>
		/// Unregister kernel set info
		/// <summary>
		void DestroySetInfo()
		{
			if(krlVariable != null ) {
				try {
					krlVariable.Changed -= new System.EventHandler(this.OnSetInfo);
				}
				catch {
					// nothing to do
				}
			}
		}


		/// <summary>
		/// Set value, process change event
		/// <summary>
		void SetKernelVariable( int nValue )
		{
			if( krlVariable != null ) {
				// Compares against the value read at binding or last reported by the Changed event,
				// not the kernel; a write equal to that cached value is skipped.
				if( currentValue!=nValue ) {
					try {
						krlVariable.RawValue = nValue;
					}
					catch( System.Exception e ) {
						throw new VarStatKeyException("Setvar on " + krlVariable.Name +  "   failed", e);
					}
				}
			}
		}

		/// <summary>
		/// Handles SetInfo Event, (Value changed by someone else)
		/// <summary>
		void OnSetInfo(object sender, System.EventArgs ea)
		{
			// currentValue is read at binding and updated here, from the variable's Changed event,
			// so a step written by SetKernelVariable is not reflected until that event arrives.
			currentValue = krlVariable.ConvertToInt32(false);
			Text = krlVariable.RawValue.ToString();
			RaiseValueChanged();
		}

		/// <summary>
		/// Increment Value
		/// <summary>
		void IncrementKernelVar()
		{
			try {
				// Steps from the cached value, read at binding and kept by the Changed event.
				int tmp = currentValue;
				// Increment stops at maxValue; it does not call CheckRange, and a failure in the
				// write is only traced, never thrown to the caller.
				if( tmp < maxValue ) {
					++tmp;
					SetKernelVariable(tmp);
				}
			}
			catch( System.Exception e ) {
				if (TraceSwitches.General.TraceError) {
					System.Diagnostics.Trace.Fail("IncrementKernelVar Failed", e.Message);
				}
			}
		}


		/// <summary>
		/// Decrement Value
		/// <summary>
		void DecrementKernelVar()
		{
			try {
				int tmp = currentValue;
				// Decrement stops at minValue; e.g. with minValue 0 and currentValue 0 a left
				// press writes nothing.
				if( tmp > minValue ) {
					--tmp;
					SetKernelVariable(tmp);
				}
			}
			catch( System.Exception e ) {
				if (TraceSwitches.General.TraceError) {
					System.Diagnostics.Trace.Fail("DecrementKernelVar Failed", e.Message);
				}
			}
		}
	}


	/// <summary>
	/// Specialized Exception Class
	/// </summary>
	class VarStatKeyException : System.ApplicationException
	{
		internal VarStatKeyException( string message ) : base(message){
		}
		internal VarStatKeyException( string message, System.Exception innerException ) : base(message,innerException) { 
		}
	}
}
