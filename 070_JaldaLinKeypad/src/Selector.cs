/*
 * Turns an argument into a list of lights by replaying its operations in order against
 * KeypadData.Lights, growing or shrinking one shared selection list. Each operation is routed
 * first by the kind of its value (int, string or none) and then by its operation type. Order
 * matters because every Through form measures from the last light added. The result is a list, so
 * the same light can appear in it twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin.Keypad
{
	public class Selector
	{
		private readonly List<KeypadLight> _lights;
		private readonly Argument _argument;
		private readonly List<KeypadLight> _selection;

		public static List<KeypadLight> SelectLights (Argument argument)
		{
			var selector = new Selector (KeypadData.Lights, argument);
			selector.Run ();
			return selector._selection;
		}


		private Selector(List<KeypadLight> lights, Argument argument)
		{
			_lights = lights;
			_argument = argument;
			_selection = new List<KeypadLight> ();
		}

		public void Run()
		{
			foreach (var operation in _argument.Operations)
			{
				RunOperation (operation);
			}
		}

		private void RunOperation(Operation operation)
		{
			int number;
			if (operation.TryGetIntValue (out number)) {
				RunFixtureNumberOperation (operation, number);
				return;
			}
			string target;
			if (operation.TryGetTargetValue (out target)) {
				RunTargetOperation (operation, target);
				return;
			}
			RunNullOperation (operation);
		}

		private void RunFixtureNumberOperation(Operation operation, int number)
		{
			// Plus and Minus by number throw when no light has that fixture number. Minus removes
			// only the first matching entry.
			if (operation.Type == OperationType.Plus) {
				var light = _lights.FirstOrDefault (l => l.FixtureNumber == number);
				if (light == null)
					throw new Exception (string.Format ("Light {0} not found", number));
				_selection.Add (light);
			} else if(operation.Type == OperationType.Minus) {
				var light = _lights.FirstOrDefault (l => l.FixtureNumber == number);
				if (light == null)
					throw new Exception (string.Format ("Light {0} not found", number));
				_selection.Remove (light);
			} else if (operation.Type == OperationType.Through) {
				// With an empty selection the range (number, number] is empty, so a leading
				// Through adds nothing. Example: with selection [1], Through 10 adds every light
				// numbered 2 to 10.
				var lastNumber = _selection.Count < 1 
					? number 
					: _selection.Last().FixtureNumber;
				var toAdd = _lights.Where ( l =>
					lastNumber < l.FixtureNumber && l.FixtureNumber <= number
				);
				_selection.AddRange (toAdd);
			}
		}

		private void RunTargetOperation(Operation operation, string target)
		{
			if (operation.Type == OperationType.Plus) {
				var fixtures = _lights.Where (l => l.HasTarget (target));
				_selection.AddRange (fixtures);
			} else if (operation.Type == OperationType.Minus) {
				var fixtures = _lights.Where (l => l.HasTarget (target));
				foreach (var light in fixtures) {
					_selection.Remove (light);
				}
			} else if (operation.Type == OperationType.Through) {
				// Last throws on an empty selection, and Min throws when no light carries the
				// target. The range ends at the lowest fixture number that has the target.
				var lastNumber = _selection.Last().FixtureNumber;
				var throughNUmber = _lights.Where (l => l.HasTarget (target)).Select (l=>l.FixtureNumber).Min();

				var toAdd = _lights.Where ( l =>
					lastNumber < l.FixtureNumber && l.FixtureNumber <= throughNUmber
				);
				_selection.AddRange (toAdd);
			}
		}

		private void RunNullOperation(Operation operation)
		{
			if (operation.Type == OperationType.All) {
				// ALL adds only lights whose state is FixtureNumber and skips New and Free ones.
				_selection.AddRange (_lights.Where (l => l.State == State.FixtureNumber));
			} else if (operation.Type == OperationType.Through) {
				// A valueless THROUGH adds every light after the last selected one, and
				// throws if nothing is selected yet.
				var lastNumber = _selection.Last().FixtureNumber;
				var toAdd = _lights.Where (l =>
					l.FixtureNumber > lastNumber
				);
				_selection.AddRange (toAdd);
			} else {
				System.Diagnostics.Debugger.Break ();
				throw new Exception ("Unknown operation");
			}
		}
	}
}
