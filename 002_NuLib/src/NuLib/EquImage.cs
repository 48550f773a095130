/*
 * Converts expressions between infix text, a postfix (reverse Polish) token array and a computed
 * TNumber value. String2ArrayOfEquImage fills the token array through hooks that the inherited
 * ToPostfix calls. ArrayOfEquImage2String walks such an array from left to right, keeping a stack
 * of text fragments, and rebuilds infix text. Equation walks it the same way with a stack of
 * TNumber values and evaluates it. Both walkers keep a stack height that grows by one per operand
 * and shrinks by ChildCount-1 per operator or function, so ChildCount must hold each token's real
 * arity.
 */
using System;
using System.Collections;

namespace NuLib
{
	/// <summary>
	/// One postfix token: its text, its kind, and ChildCount, which is the number of stack values
	/// it consumes (0 for operands).
	/// </summary>
	public class EquImage
	{
		public EquImage(string Text,EquType Type,int ChildCount)
		{
			this.Text = Text;
			this.Type = Type;
			this.ChildCount = ChildCount;
		}
		public EquImage(string Text,EquType Type) : this(Text,Type,0) {}
		/// <summary>
		/// Copies the three fields into a new object, so Localizer's child arrays hold their own
		/// token objects rather than the source array's.
		/// </summary>
		public EquImage(EquImage value)
		{
			this.Text = value.Text;
			this.Type = value.Type;
			this.ChildCount = value.ChildCount;
		}
		public string Text;
		public EquType Type;
		public int ChildCount;
	}

	/// <summary>
	/// Holds one operand subexpression of a token as its own postfix array.
	/// </summary>
	public class OPZAlg
	{
		public OPZAlg(EquImage[] arr)
		{
			this.arr = arr;
		}
		public EquImage[] arr;

		public static OPZAlg[] Localizer(EquImage[] value,int i)
		{
			int z;
			return Localizer(value,i,out z);
		}

		/// <summary>
		/// Returns one OPZAlg per child of value[i], in argument order, and fills them from the
		/// last child backwards. It only reads indexes below i, and value must be valid postfix up
		/// to i. Example: for "a b c * +" with i=4 it returns [a] and [b c *], with subtreeLength
		/// 4.
		/// </summary>
		public static OPZAlg[] Localizer(EquImage[] value,int i,out int subtreeLength)
		{
			// subtreeLength totals the tokens copied into all children, i.e. the length of the
			// subtree under value[i] without the root itself.
			subtreeLength = 0;
			// pending is the number of operands still owed. pendingAfterChild is the value pending
			// falls to once the current rightmost unfinished child is complete. childEnd is the
			// index where that child ends.
			int pending = value[i].ChildCount;
			int pendingAfterChild = pending - 1;
			int child = pending - 1;
			int childEnd = i - 1;
			OPZAlg[] arr = new OPZAlg[pending];
			// The loop stops once pending reaches zero, so tokens to the left of the subtree are
			// never read.
			for(int x=i-1;x>=0 && pending>0;x--)
			{
				// Walking left, each token adds its ChildCount-1 to the count of operands still
				// owed. When the count drops to pendingAfterChild, one complete subexpression ending
				// at childEnd has been closed off.
				pending += value[x].ChildCount - 1;
				// Trace for "a b c * +": pending starts at 2, '*' raises it to 3, c lowers it to 2
				// and b to 1, which equals pendingAfterChild, so child 1 is value[1..3]. Then a
				// lowers it to 0, which is the next target, so child 0 is [a].
				if(pending == pendingAfterChild)
				{
					arr[child] = new OPZAlg(new EquImage[childEnd-x+1]);
					int y=x;
					int z = 0;
					while(y<=childEnd)
					{
						arr[child].arr[z] = new EquImage(value[y]);
						y++;
						z++;
						subtreeLength++;
					}
					pendingAfterChild--;
					child--;
					// The next child to the left ends just before the start of the one just
					// copied.
					childEnd = x-1;
				}
			}
			return arr;
		}

	}

	/// <summary>
	/// Hooks for the inherited infix-to-postfix conversion. Operands go straight to result, while
	/// operators, functions and brackets wait on stack until PushFromStack moves them.
	/// </summary>
	public class String2ArrayOfEquImage : torronex.Conversion
	{
		public String2ArrayOfEquImage()
		{
		}

		#region Переопределения
		protected override void PushOperand(ref string value)
		{
			result.Push(new EquImage(value,EquType.Operand,0));
		}

		/// <summary>
		/// child is the arity passed in by the base class, so a unary operator gets 1 and a binary
		/// one gets 2.
		/// </summary>
		protected override void PushOperator(ref string value,int child)
		{
			stack.Push(new EquImage(value,EquType.Operator,child));
		}

		protected override void PushFunction(ref string value)
		{
			// A function starts with ChildCount 1, and PushFromStack replaces this with the real
			// argument count when the function's bracket is popped.
			stack.Push(new EquImage(value,EquType.Function,1));
		}

		protected override void PushBracket(ref string value)
		{
			// Brackets get ChildCount 1 because ArrayOfEquImage2String wraps and resets exactly
			// one fragment for each bracket token.
			stack.Push(new EquImage(value,EquType.Bracket,1));
		}

		protected override void PushFromStack()
		{
			// top is read after the pop, so it is the element now on top, or null when the stack
			// is empty.
			EquImage popped = (EquImage)stack.Pop();
			EquImage top = (stack.Count > 0) ? (EquImage)stack.Peek() : null;
			// A bracket leaving the stack with a function under it closed that function's argument
			// list, so the function takes its argument count from ArgumentCounts.
			if(stack.Count > 0 && top.Type == EquType.Function && popped.Type == EquType.Bracket) 
				top.ChildCount = (int)ArgumentCounts.Pop();	
			// Brackets whose text is "{" are dropped. Any other popped token, other brackets
			// included, goes to the output.
			if(popped.Text != "{")
				result.Push(popped);
			// prior follows the new top's priority, or becomes 0 on an empty stack.
			prior = (stack.Count > 0) ? Priority(top.Text) : 0;
		}
		#endregion

		public EquImage[] Convert(string value)//преобразующий метод
		{
			// The conversion runs on a fresh instance, so the inherited stacks of this object stay
			// untouched.
			Stack post = (new String2ArrayOfEquImage()).ToPostfix(ref value);
			EquImage[] images = new EquImage[post.Count];
			// Popping from the last index down puts the stack's bottom at index 0, so the array is
			// in push order.
			for(int i=images.Length-1;i>=0;i--)
				images[i] = (EquImage)post.Pop();
			return images;
		}
	}

	/// <summary>
	/// Rebuilds infix text from a postfix array. It adds "(...)" only where the operator mix calls
	/// for it, and adds "{...}" around composite fragments that are used as an operand of "/" or as
	/// an exponent.
	/// </summary>
	public class ArrayOfEquImage2String
	{
		public ArrayOfEquImage2String()
		{
		}

		/// <summary>
		/// One text fragment on the stack. scob marks a fragment that must be wrapped in "(...)"
		/// when it becomes an operand of *, †, &amp;, |, ¤, ^ or "!", or the right side of "-". inc
		/// is nonzero for composite fragments, which need "{...}". prev is the operator that
		/// produced the fragment.
		/// </summary>
		class FinImage
		{
			public FinImage(string equ)
			{
				this.equ = equ;
				scob = false;
				inc = 0;
			}
			public FinImage(string equ,bool scob,string prev)
			{
				this.equ = equ;
				this.scob = scob;
				this.prev = prev;
				// inc starts at 0, so every fragment built by this constructor gets inc 1, while
				// plain operands from the one-argument constructor keep 0.
				inc++;
			}
			public int inc;
			public bool scob;
			public string equ;
			public string prev;
		}

		/// <summary>
		/// The fragment stack and its height, reset on each Convert.
		/// </summary>
		FinImage[] finish;
		int finishNum;

		string InvisBrackets(FinImage value)
		{
			if(value.inc>0)
				return "{" + value.equ + "}";
			return value.equ;
		}

		string VisBrackets(FinImage value)
		{
			if(value.scob)
				return "(" + value.equ + ")";
			return value.equ;
		}

		/// <summary>
		/// Combines the top ChildCount fragments for one non-operand token, in place. Convert then
		/// lowers the height.
		/// </summary>
		void Splitter(EquImage value)
		{
			if(value.Type == EquType.Operator)
			{
				// Examples: "a b c + *" gives "a*(b+c)", "a b + c /" gives "{a+b}/c", and "a b c +
				// -" gives "a-(b+c)". Results of "-", "±", "%" and the final else branch (such as
				// "+") get scob true, so a later "*" wraps them.
				if(value.ChildCount == 2)
				{
					if(value.Text == "*" || value.Text == "†" || value.Text == "&" || value.Text == "|" || value.Text == "¤")
						finish[finishNum-2] = new FinImage(VisBrackets(finish[finishNum-2])+value.Text+VisBrackets(finish[finishNum-1]),false,value.Text);
					else if(value.Text == "/")
						finish[finishNum-2] = new FinImage(InvisBrackets(finish[finishNum-2])+value.Text+InvisBrackets(finish[finishNum-1]),false,value.Text);
					else if(value.Text == "^")
					{
						// A quotient used as a base is wrapped in "(...)", so "a b / c ^" gives
						// "(a/b)^c". The composite exponent goes into braces instead.
						if(finish[finishNum-2].prev == "/") 
							finish[finishNum-2].scob = true;
						finish[finishNum-2] = new FinImage(VisBrackets(finish[finishNum-2])+value.Text+InvisBrackets(finish[finishNum-1]),false,value.Text);
					}
					else if(value.Text == "-" || value.Text == "±" || value.Text == "%")
						finish[finishNum-2] = new FinImage(finish[finishNum-2].equ+value.Text+VisBrackets(finish[finishNum-1]),true,value.Text);
					else
						finish[finishNum-2] = new FinImage(finish[finishNum-2].equ+value.Text+finish[finishNum-1].equ,true,value.Text);
				}
				else if(value.ChildCount == 1) 
				{
					// "!" is written after its operand and any other unary operator before it.
					// Both results get scob true.
					if(value.Text == "!")
						finish[finishNum-1] = new FinImage(VisBrackets(finish[finishNum-1]) + value.Text,true,value.Text);
					else 
						finish[finishNum-1] = new FinImage(value.Text + VisBrackets(finish[finishNum-1]),true,value.Text);
				}
			}
			else if(value.Type == EquType.Bracket)
			{
				// An explicit bracket becomes visible "(...)". Resetting inc stops the group from
				// also getting braces later. Since brackets carry ChildCount 1,
				// finishNum-ChildCount is the same slot as finishNum-1.
				finish[finishNum-1] = new FinImage("(" + finish[finishNum-1].equ + ")",false,value.Text);
				finish[finishNum-value.ChildCount].inc = 0;
			}
			else if(value.Type == EquType.Function)
			{
				// The arguments are the top ChildCount fragments, oldest first, joined by
				// torronex.LangSelection.fun. The call replaces the first argument's slot.
				string res = value.Text + "(" + finish[finishNum-value.ChildCount].equ;
				for(int j=1;j<value.ChildCount;j++)
					res += torronex.LangSelection.fun + finish[finishNum - value.ChildCount+j].equ;
				finish[finishNum-value.ChildCount] = new FinImage(res + ")",false,value.Text);
				// A function call is never wrapped in braces.
				finish[finishNum-value.ChildCount].inc = 0;
			}
		}


		/// <summary>
		/// Reads value in postfix order and returns the bottom fragment, which is the whole
		/// expression when value forms one expression. An empty array makes finish[0] throw
		/// IndexOutOfRangeException.
		/// </summary>
		public string Convert(EquImage[] value)
		{
			finishNum = 0;
			finish = new FinImage[value.Length];
			for(int i=0;i<value.Length;i++)
				if(value[i].Type == EquType.Operand)
					finish[finishNum++] = new FinImage(value[i].Text);
				else
				{
					Splitter(value[i]);
					// Splitter left the result at finishNum-ChildCount, and this step makes it the
					// top. Example: a 3-argument function at height 5 writes index 2, and the
					// height becomes 3.
					finishNum -= value[i].ChildCount-1;
				}
			return finish[0].equ;
		}
	}

	/// <summary>
	/// Evaluates a postfix array on a stack of TNumber values. Field i is the current token index.
	/// It is passed as the inner exception's message so an error points to its token.
	/// </summary>
	public class Equation
	{
		public Equation()
		{
		}

		EquImage[] image;
		TNumber[] finish;
		int finishNum;
		int i;

		void CallOperatorException(EquImage value)
		{
			// Used both for unknown operators and for operand names that are not numbers, carrying
			// the token text.
			throw new VariableNotDefinedException(value.Text,new Exception(i.ToString()));
		}

		void CallFunctionException(EquImage value)
		{
			// Builds a signature such as "name(#…#)" with one "#" per argument, joined by
			// LangSelection.fun. Three arguments give three "#" with two separators.
			string text = "#";
			for(int j=1;j<value.ChildCount;j++)
				text += torronex.LangSelection.fun + "#";
			throw new torronex.SSException(torronex.Error.FunctionNotDefined,new Exception(i.ToString()),value.Text + "(" + text + ")" + torronex.SSException.GetErrorText(torronex.Error.FunctionNotDefined));
		}

		/// <summary>
		/// Unary operators replace the top value in place. Binary operators write into finishNum-2,
		/// and Calculate lowers the height afterwards.
		/// </summary>
		void DecisionPostfixOperator(EquImage value)
		{
			if(value.ChildCount == 1) 
			{
				switch(value.Text)
				{
					case "+":
						// Unary plus leaves the value unchanged.
						finish[finishNum-1] = finish[finishNum-1];
						break;
					case "-":
						finish[finishNum-1] = (TNumber)0 - finish[finishNum-1];
						break;
					case "±":
						// Builds a TSystem of the operand's values followed by their negations. ±3
						// gives {3, -3}, and an existing system {1, 2} gives {1, 2, -1, -2}.
						int index = 1;
						TSystem value1;
						if(finish[finishNum-1].obj is TSystem)
						{
							value1 = (TSystem)finish[finishNum-1];
							index = value1.matrix.Length;
						}
						else
							value1 = new TSystem(finish[finishNum-1]);
						TNumber[] finalvalue2 = new TNumber[index*2];
						for(int j=0;j<index;j++)
							finalvalue2[j] = value1.matrix[j];
						for(int j=index,k=0;j<index*2;j++,k++)
							finalvalue2[j] = (TNumber)0 - value1.matrix[k];
						finish[finishNum-1] = (TNumber)new TSystem(finalvalue2);
						break;
					case "%":
						// Same as "±" but with the negations first, so %3 gives {-3, 3}.
						int index2 = 1;
						TSystem value2;
						if(finish[finishNum-1].obj is TSystem)
						{
							value2 = (TSystem)finish[finishNum-1];
							index2 = value2.matrix.Length;
						}
						else
							value2 = new TSystem(finish[finishNum-1]);
						TNumber[] finalvalue1 = new TNumber[index2*2];
						for(int j=0;j<index2;j++)
							finalvalue1[j] = (TNumber)0 - value2.matrix[j];
						for(int j=index2,k=0;j<index2*2;j++,k++)
							finalvalue1[j] = value2.matrix[k];
						finish[finishNum-1] = (TNumber)new TSystem(finalvalue1);
						break;
					case "~":
						// Logical not: the result is 1 only when the operand equals 0.
						finish[finishNum-1] = 
							!(finish[finishNum-1] == (TNumber)0) ? 
							(TNumber)0 : (TNumber)1;
						break;
					case "!":
						finish[finishNum-1] = finish[finishNum-1].Factorial();
						break;
					default:
						CallOperatorException(value);
						break;
				}
			}
			else if(value.ChildCount == 2)
			{
				switch(value.Text)
				{
					case "+":
						finish[finishNum-2] = finish[finishNum-2] + finish[finishNum-1];
						break;
					case "-":
						finish[finishNum-2] = finish[finishNum-2]-finish[finishNum-1];
						break;
					case "*":
						finish[finishNum-2] = finish[finishNum-2]*finish[finishNum-1];
						break;
					case "/":
						finish[finishNum-2] = finish[finishNum-2]/finish[finishNum-1];
						break;
					case "±":
						int index = 1;
						TSystem value1;
						if(finish[finishNum-1].obj is TSystem)
						{
							value1 = (TSystem)finish[finishNum-1];
							index = value1.matrix.Length;
						}
						else
							value1 = new TSystem(finish[finishNum-1]);
						TNumber[] finalvalue2 = new TNumber[index*2];
						for(int j=0;j<index;j++)
							finalvalue2[j] = value1.matrix[j];
						for(int j=index,k=0;j<index*2;j++,k++)
							finalvalue2[j] = (TNumber)0 - value1.matrix[k];
						// a ± b is computed as a + {b, -b}, using TNumber's + with a TSystem
						// operand.
						finish[finishNum-2] = finish[finishNum-2] + (TNumber)new TSystem(finalvalue2);
						break;
					case "%":
						int index2 = 1;
						TSystem value2;
						if(finish[finishNum-1].obj is TSystem)
						{
							value2 = (TSystem)finish[finishNum-1];
							index2 = value2.matrix.Length;
						}
						else
							value2 = new TSystem(finish[finishNum-1]);
						TNumber[] finalvalue1 = new TNumber[index2*2];
						for(int j=0;j<index2;j++)
							finalvalue1[j] = (TNumber)0 - value2.matrix[j];
						for(int j=index2,k=0;j<index2*2;j++,k++)
							finalvalue1[j] = value2.matrix[k];
						// a % b is computed as a + {-b, b}.
						finish[finishNum-2] = finish[finishNum-2] + (TNumber)new TSystem(finalvalue1);
						break;
					// Comparisons give 1 for true and 0 for false, using TNumber's operators.
					case "≡":
						finish[finishNum-2] = 
							(finish[finishNum-2] == finish[finishNum-1]) ? 
							(TNumber)1 : (TNumber)0;
						break;
					case "≠":
						finish[finishNum-2] = 
							(finish[finishNum-2] != finish[finishNum-1]) ? 
							(TNumber)1 : (TNumber)0;
						break;
					case ">":
						finish[finishNum-2] = 
							(finish[finishNum-2] > finish[finishNum-1]) ? 
							(TNumber)1 : (TNumber)0;
						break;
					case "<":
						finish[finishNum-2] = 
							(finish[finishNum-2] < finish[finishNum-1]) ? 
							(TNumber)1 : (TNumber)0;
						break;
					case "≥":
						// "≥" is computed as not (a < b), and "≤" below it as not (a > b).
						finish[finishNum-2] = 
							(finish[finishNum-2] < finish[finishNum-1]) ? 
							(TNumber)0 : (TNumber)1;
						break;
					case "≤":
						finish[finishNum-2] = 
							(finish[finishNum-2] > finish[finishNum-1]) ? 
							(TNumber)0 : (TNumber)1;
						break;
					// The logical operators treat any value other than 0 as true.
					case "&":
						finish[finishNum-2] = 
							((finish[finishNum-2] != (TNumber)0) 
							&& (finish[finishNum-1] != (TNumber)0)) ? 
							(TNumber)1 : (TNumber)0;
						break;
					case "|":
						finish[finishNum-2] = 
							((finish[finishNum-2] != (TNumber)0) 
							|| (finish[finishNum-1] != (TNumber)0)) ? 
							(TNumber)1 : (TNumber)0;
						break;
					case "¤":
						// Exclusive or: the result is 1 when exactly one operand is nonzero.
						finish[finishNum-2] = 
							(((finish[finishNum-2] == (TNumber)0) 
							&& (finish[finishNum-1] != (TNumber)0)) 
							|| ((finish[finishNum-2] != (TNumber)0) 
							&& (finish[finishNum-1] == (TNumber)0))) ? 
							(TNumber)1 : (TNumber)0;
						break;
					case "†":
						finish[finishNum-2] = finish[finishNum-2].VMultiplication(finish[finishNum-1]);
						break;
					case "^":
						finish[finishNum-2] = finish[finishNum-2].Power(finish[finishNum-1]);
						break;
					case "$":
						// "$" always raises FuncRoot at this token.
						throw new torronex.SSException(torronex.Error.FuncRoot,new Exception(i.ToString()));
					default:
						CallOperatorException(value);
						break;
				}
			}
			else
				CallOperatorException(value);
		}

		/// <summary>
		/// Stack and Augment are matched first and take any argument count. After them, names with
		/// 1 or 2 arguments are matched in their own branches, and any other count falls to the
		/// last chain of 3-, 5- and variable-argument names. Each result replaces the first
		/// argument's slot.
		/// </summary>
		void DecisionPostfixFunction(EquImage value)
		{
			if(value.Text == torronex.Function.Stack)
			{
				// Stack and Augment take any number of arguments. The first is the receiver and
				// the rest go in order. Example: with 3 children, others = {finish[finishNum-2],
				// finish[finishNum-1]}.
				TNumber[] others = new TNumber[value.ChildCount-1];
				// The loop walks j from ChildCount-1 down to 1, so others receives the arguments
				// after the first in their original order.
				for(int j=value.ChildCount-1,k=0;j>0;j--,k++)
					others[k] = finish[finishNum-j];
				finish[finishNum-value.ChildCount] = (TNumber)finish[finishNum-value.ChildCount].Stack(others);
				return;
			}
			if(value.Text == torronex.Function.Augment)
			{
				TNumber[] others = new TNumber[value.ChildCount-1];
				for(int j=value.ChildCount-1,k=0;j>0;j--,k++)
					others[k] = finish[finishNum-j];
				finish[finishNum-value.ChildCount] = (TNumber)finish[finishNum-value.ChildCount].Augment(others);
				return;
			}
			if(value.ChildCount == 1)
			{
				// Sech, CosecH, Sec and Cosec are built as reciprocals of CosH, SinH, Cos and Sin.
				// Lg is Log base 10, Sqrt is the power TDrob(1,2), and Exp raises e to the value.
				// A name that matches nothing throws through CallFunctionException.
				if(value.Text == torronex.Function.Ln)
					finish[finishNum-1] = finish[finishNum-1].Ln();
				else if(value.Text == torronex.Function.Sh)
					finish[finishNum-1] = finish[finishNum-1].SinH();
				else if(value.Text == torronex.Function.Ch)
					finish[finishNum-1] = finish[finishNum-1].CosH();
				else if(value.Text == torronex.Function.Th)
					finish[finishNum-1] = finish[finishNum-1].TanH();
				else if(value.Text == torronex.Function.Cth)
					finish[finishNum-1] = finish[finishNum-1].CotH();
				else if(value.Text == torronex.Function.Sech)
					finish[finishNum-1] = (TNumber)1/finish[finishNum-1].CosH();
				else if(value.Text == torronex.Function.CosecH)
					finish[finishNum-1] = (TNumber)1/finish[finishNum-1].SinH();
				else if(value.Text == torronex.Function.Arsh)
					finish[finishNum-1] = finish[finishNum-1].ASinH();
				else if(value.Text == torronex.Function.Arch)
					finish[finishNum-1] = finish[finishNum-1].ACosH();
				else if(value.Text == torronex.Function.Arth)
					finish[finishNum-1] = finish[finishNum-1].ATanH();
				else if(value.Text == torronex.Function.Arcth)
					finish[finishNum-1] = finish[finishNum-1].ACotH();
				else if(value.Text == torronex.Function.Arcsin)
					finish[finishNum-1] = finish[finishNum-1].ASin();
				else if(value.Text == torronex.Function.Arccos)
					finish[finishNum-1] = finish[finishNum-1].ACos();
				else if(value.Text == torronex.Function.Arctg)
					finish[finishNum-1] = finish[finishNum-1].ATan();
				else if(value.Text == torronex.Function.Arcctg)
					finish[finishNum-1] = finish[finishNum-1].ACot();
				else if(value.Text == torronex.Function.Arcsec)
					finish[finishNum-1] = finish[finishNum-1].ASec();
				else if(value.Text == torronex.Function.Arccosec)
					finish[finishNum-1] = finish[finishNum-1].ACosec();
				else if(value.Text == torronex.Function.Sin)
					finish[finishNum-1] = finish[finishNum-1].Sin();
				else if(value.Text == torronex.Function.Cos)
					finish[finishNum-1] = finish[finishNum-1].Cos();
				else if(value.Text == torronex.Function.Tg)
					finish[finishNum-1] = finish[finishNum-1].Tan();
				else if(value.Text == torronex.Function.Ctg)
					finish[finishNum-1] = finish[finishNum-1].Cot();
				else if(value.Text == torronex.Function.Sec)
					finish[finishNum-1] = (TNumber)1/finish[finishNum-1].Cos();
				else if(value.Text == torronex.Function.Cosec)
					finish[finishNum-1] = (TNumber)1/finish[finishNum-1].Sin();
				else if(value.Text == torronex.Function.Lg)
					finish[finishNum-1] = finish[finishNum-1].Log((TNumber)10);
				else if(value.Text == torronex.Function.Sqrt)
					finish[finishNum-1] = finish[finishNum-1].Power((TNumber)new TDrob(1,2));
				else if(value.Text == torronex.Function.Tr)
					finish[finishNum-1] = finish[finishNum-1].Trace();
				else if(value.Text == torronex.Function.Abs)
					finish[finishNum-1] = finish[finishNum-1].Abs();
				else if(value.Text == torronex.Function.Sign)
					finish[finishNum-1] = finish[finishNum-1].Sign();
				else if(value.Text == torronex.Function.Det)
					finish[finishNum-1] = finish[finishNum-1].Determinant();
				else if(value.Text == torronex.Function.Rank)
					finish[finishNum-1] = finish[finishNum-1].Rank();
				else if(value.Text == torronex.Function.Invert)
					finish[finishNum-1] = (TNumber)1/finish[finishNum-1];
				else if(value.Text == torronex.Function.Transpose)
					finish[finishNum-1] = finish[finishNum-1].Transpose();
				else if(value.Text == torronex.Function.Arg)
					finish[finishNum-1] = finish[finishNum-1].Arg();
				else if(value.Text == torronex.Function.Rows)
					finish[finishNum-1] = finish[finishNum-1].Rows();
				else if(value.Text == torronex.Function.Cols)
					finish[finishNum-1] = finish[finishNum-1].Cols();
				else if(value.Text == torronex.Function.Re)
					finish[finishNum-1] = finish[finishNum-1].Re();
				else if(value.Text == torronex.Function.Im)
					finish[finishNum-1] = finish[finishNum-1].Im();
				else if(value.Text == torronex.Function.Identity)
					finish[finishNum-1] = finish[finishNum-1].Identity();
				else if(value.Text == torronex.Function.Length)
					finish[finishNum-1] = finish[finishNum-1].Length();
				else if(value.Text == torronex.Function.Trunc)
					finish[finishNum-1] = finish[finishNum-1].Trunc(); 
				else if(value.Text == torronex.Function.Random)
					finish[finishNum-1] = finish[finishNum-1].Random();
				else if(value.Text == torronex.Function.Xy2pol)
					finish[finishNum-1] = finish[finishNum-1].xy2pol();
				else if(value.Text == torronex.Function.Polyroots)
					finish[finishNum-1] = finish[finishNum-1].PolyRoots();
				else if(value.Text == torronex.Function.Polyroots + "2")
					finish[finishNum-1] = finish[finishNum-1].Polyroots2();
				else if(value.Text == torronex.Function.Exp)
					finish[finishNum-1] = new TNumber(Math.E).Power(finish[finishNum-1]);
				else if(value.Text == torronex.Function.Max)
					finish[finishNum-1] = finish[finishNum-1].Max();
				else if(value.Text == torronex.Function.Min)
					finish[finishNum-1] = finish[finishNum-1].Min();
				else if(value.Text == torronex.Function.Numden)
					finish[finishNum-1] = finish[finishNum-1].Numden();
				else if(value.Text == torronex.Function.Diag)
					finish[finishNum-1] = finish[finishNum-1].Diag();
				else if(value.Text == torronex.Function.NormI)
					finish[finishNum-1] = finish[finishNum-1].NormI();
				else if(value.Text == torronex.Function.Norm1)
					finish[finishNum-1] = finish[finishNum-1].Norm1();
				else if(value.Text == torronex.Function.NormE)
					finish[finishNum-1] = finish[finishNum-1].NormE();
				else if(value.Text == torronex.Function.Sort)
					finish[finishNum-1] = finish[finishNum-1].Sort();
				else if(value.Text == torronex.Function.Reverse)
					finish[finishNum-1] = finish[finishNum-1].Reverse();
				else
					CallFunctionException(value);
			}
			else if(value.ChildCount == 2)
			{
				// Perc is a*b/100 and Nthroot is a^(1/b). El, Row and Col take an index parsed
				// from the second argument's ToString text with Convert.ToInt32, so that argument
				// must print as an integer. The three-argument integer functions below parse their
				// arguments the same way.
				if(value.Text == torronex.Function.Log)
					finish[finishNum-2] = finish[finishNum-2].Log(finish[finishNum-1]);
				else if(value.Text == torronex.Function.Perc)
					finish[finishNum-2] = finish[finishNum-2]*finish[finishNum-1]/(TNumber)100;
				else if(value.Text == torronex.Function.Nthroot)
					finish[finishNum-2] = finish[finishNum-2].Power((TNumber)1/finish[finishNum-1]);
				else if(value.Text == torronex.Function.El)
					finish[finishNum-2] = finish[finishNum-2].El(Convert.ToInt32(finish[finishNum-1].ToString()));
				else if(value.Text == torronex.Function.Row)
					finish[finishNum-2] = finish[finishNum-2].Row(Convert.ToInt32(finish[finishNum-1].ToString()));
				else if(value.Text == torronex.Function.Col)
					finish[finishNum-2] = finish[finishNum-2].Col(Convert.ToInt32(finish[finishNum-1].ToString()));
				else if(value.Text == torronex.Function.Matrix)
					finish[finishNum-2] = finish[finishNum-2].Matrix(finish[finishNum-1]);
				else if(value.Text == torronex.Function.Xy2pol)
					finish[finishNum-2] = finish[finishNum-2].xy2pol(finish[finishNum-1]);
				else if(value.Text == torronex.Function.Pol2xy)
					finish[finishNum-2] = finish[finishNum-2].pol2xy(finish[finishNum-1]);
				else if(value.Text == torronex.Function.Mod)
					finish[finishNum-2] = finish[finishNum-2].Mod(finish[finishNum-1]);
				else if(value.Text == torronex.Function.Round)
					finish[finishNum-2] = finish[finishNum-2].Round(finish[finishNum-1]);
				else if(value.Text == torronex.Function.RSort)
					finish[finishNum-2] = finish[finishNum-2].RSort(finish[finishNum-1]);
				else if(value.Text == torronex.Function.CSort)
					finish[finishNum-2] = finish[finishNum-2].CSort(finish[finishNum-1]);
				else
					CallFunctionException(value);
			}
			else if(value.Text == torronex.Function.Vminor)
				finish[finishNum-3] = finish[finishNum-3].VMinor(Convert.ToInt32(finish[finishNum-2].ToString()),Convert.ToInt32(finish[finishNum-1].ToString()));
			else if(value.Text == torronex.Function.Minor)
				finish[finishNum-3] = finish[finishNum-3].Minor(Convert.ToInt32(finish[finishNum-2].ToString()),Convert.ToInt32(finish[finishNum-1].ToString()));
			else if(value.Text == torronex.Function.Alg)
				finish[finishNum-3] = finish[finishNum-3].Alg(Convert.ToInt32(finish[finishNum-2].ToString()),Convert.ToInt32(finish[finishNum-1].ToString()));
			else if(value.Text == torronex.Function.El)
				finish[finishNum-3] = finish[finishNum-3].El(Convert.ToInt32(finish[finishNum-2].ToString()),Convert.ToInt32(finish[finishNum-1].ToString()));
			else if(value.Text == torronex.Function.Submatrix && value.ChildCount == 5)
				finish[finishNum-5] = finish[finishNum-5].Submatrix(Convert.ToInt32(finish[finishNum-4].ToString()),Convert.ToInt32(finish[finishNum-3].ToString()),Convert.ToInt32(finish[finishNum-2].ToString()),Convert.ToInt32(finish[finishNum-1].ToString()));
			else if(value.Text == torronex.Function.Mat && value.ChildCount >= 3 && value.ChildCount == Convert.ToInt32(finish[finishNum-2].ToDouble() * finish[finishNum-1].ToDouble())+2)
			{
				// Mat's arguments are rows*cols elements in row-major order, followed by rows and
				// cols. The condition above requires ChildCount to equal rows*cols+2.
				int rows = Convert.ToInt32(finish[finishNum-2].ToDouble());
				int cols = Convert.ToInt32(finish[finishNum-1].ToDouble());
				TMatrix matr = new TMatrix(new TNumber[rows,cols]);
				for(int j=0;j<cols;j++) 
				{
					for(int r=0;r<rows;r++) 
					{
						// finishNum-(rows*cols+2) is the first argument's index. With rows 2, cols
						// 3 and finishNum 8 that index is 0, and element (1,2) reads
						// finish[1*3+2], which is finish[5].
						int h = r*cols+j+finishNum-(rows*cols+2);
						matr.unit[r,j] = finish[h];
					}
				}
				// The matrix is built in slot finishNum, one above the top. That slot lies inside
				// the array because finishNum ≤ i < image.Length. The value is then copied to the
				// first argument's slot, where Calculate expects the result.
				finish[finishNum] = new TNumber(matr);
				finish[finishNum-(rows*cols+2)] = finish[finishNum];
			}
			else if(value.Text == torronex.Function.Sys && value.ChildCount >= 3 && value.ChildCount == Convert.ToInt32(finish[finishNum-2].ToDouble())+2)
			{
				// Sys's arguments are n entries, then n, then one more value. The block runs only
				// when the product of the last two arguments is not 1.0.
				if(finish[finishNum-1].ToDouble()*finish[finishNum-2].ToDouble() != 1.0)
				{
					// The first pass counts entries and the second copies them, flattening TSystem
					// entries. With entries {1, 2} and 3 and n = 2, the result is {1, 2, 3}.
					int max = Convert.ToInt32(finish[finishNum-2].ToDouble());
					int size = 0;
					for(int j=0;j<max;j++)
					{
						if(finish[j+finishNum-(max+2)].obj is TSystem)
						{
							TSystem sys = (TSystem)finish[j+finishNum-(max+2)];
							for(int k=0;k<sys.matrix.Length;k++)
								size++;
						}
						else
							size++;
					}
					TSystem matr = new TSystem(new TNumber[size]);
					size = 0;
					for(int j=0;j<max;j++)
					{
						if(finish[j+finishNum-(max+2)].obj is TSystem)
						{
							TSystem sys = (TSystem)finish[j+finishNum-(max+2)];
							for(int k=0;k<sys.matrix.Length;k++)
								matr.matrix[size++] = sys.matrix[k];
						}
						else
							matr.matrix[size++] = finish[j+finishNum-(max+2)];
					}
					// Uses the same scratch slot and copy step as Mat.
					finish[finishNum] = new TNumber(matr);
					finish[finishNum-(max+2)] = finish[finishNum];
			   }
		    }
			else if(value.Text == torronex.Function.Linterp)
				finish[finishNum-3] = finish[finishNum-3].Linterp(finish[finishNum-2],finish[finishNum-1]);
			else if(value.Text == torronex.Function.Cinterp)
				finish[finishNum-3] = finish[finishNum-3].Cinterp(finish[finishNum-2],finish[finishNum-1]);
			else if(value.Text == torronex.Function.Ainterp)	
				finish[finishNum-3] = finish[finishNum-3].Ainterp(finish[finishNum-2],finish[finishNum-1]);
			else
				CallFunctionException(value);
		}

		/// <summary>
		/// value must be in postfix order. After i++, the loop step reads image[i-1], the token
		/// just handled, and changes the height by 1-ChildCount: +1 for an operand, -1 for a binary
		/// operator, -(n-1) for an n-argument function. Returns the bottom value.
		/// </summary>
		public TNumber Calculate(EquImage[] value)//считание по выражении записанного в обратной польской нотации
		{
			image = value;
			finish = new TNumber[image.Length];
			for(i=0,finishNum=0;i<image.Length;i++,finishNum-=image[i-1].ChildCount-1)
			{
				if(image[i].Type == EquType.Operand)
				{
					string operand;
					// A leading "-" is removed and applied after parsing, so "-π", "-i" and "-∞"
					// work as well.
					bool minus = image[i].Text[0] == "-"[0];
					// TrimStart removes every leading '-', so "--5" also gives -5, with only one
					// negation applied.
					operand = image[i].Text.TrimStart(new char[]{'-'});
					if(operand == "∞")
						finish[finishNum] = new TNumber((minus)?InfType._inf:InfType.inf);
					else
					{
						if(operand == "e") operand = Math.E.ToString();
						else if(operand == "π") operand = Math.PI.ToString();
						else if(!torronex.MathMethods.IsNumber(operand))
						{
							if(operand == "#") throw new torronex.SSException(torronex.Error.OperandNotDefined,new Exception(i.ToString()));
							else CallOperatorException(image[i]);
						}
						// "i" becomes the complex value 0+1i, or 0-1i with a leading minus. Any
						// other operand is parsed as a double and negated when minus is set.
						finish[finishNum] = (operand!="i")?new TNumber((minus)?-Convert.ToDouble(operand):Convert.ToDouble(operand)):new TNumber(new TComplex(0,(minus)?-1:1));
					}
				}
				else if(image[i].Type == EquType.Operator)
					DecisionPostfixOperator(image[i]);
				else if(image[i].Type == EquType.Function)
					DecisionPostfixFunction(image[i]);
			}
			return finish[0];
		}
	}
}
