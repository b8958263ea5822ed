namespace CydaBex.Struct.ResourceInfo
{
	/// <summary>
	/// Rappresenta la struttura interna di una risorsa.
	/// </summary>
	public class Resource 
	{
		/// <summary>
		/// Plain mutable holder: every field can be changed after construction through its
		/// property, and nothing validates the values.
		/// </summary>
		private int id;

		private string name;

		private bool isEnabled;

		private bool isReadonly;

		/// <summary>
		/// Costruttore base della classe Resource.
		/// </summary>
		public Resource(int id, string name, bool isEnabled, bool isReadonly)
		{
			// Values are stored as given, with no checks; a null name stays null.
			this.id = id;

			this.name = name;

			this.isEnabled = isEnabled;

			this.isReadonly = isReadonly;
		}

		/// <summary>
		/// Getter / Setter per la variabile IsReadonly.
		/// </summary>
		public bool IsReadonly
		{
			get 
			{
				return this.isReadonly;
			}

			set 
			{
				this.isReadonly = value;
			}
		}

		/// <summary>
		/// Getter / Setter per la variabile IsEnabled.
		/// </summary>
		public bool IsEnabled
		{
			get 
			{
				return this.isEnabled;
			}

			set
			{
				this.isEnabled = value;
			}
		}

		/// <summary>
		/// Getter / Setter per la variabile Name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Getter / Setter per la variabile Id.
		/// </summary>
		public int Id
		{
			get
			{
				return this.id;
			}

			set
			{
				this.id = value;
			}
		}	
	}
}
