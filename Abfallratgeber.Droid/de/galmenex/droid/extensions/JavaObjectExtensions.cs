namespace de.galmenex.droid.extensions
{
	/// <summary>
	/// Carries .NET objects through Android APIs that take Java objects (view tags, filter results).
	/// </summary>
	public static class JavaObjectExtensions
	{
		/// <summary>
		/// Wraps the object in a Java object; null stays null.
		/// </summary>
		public static Java.Lang.Object ToJavaObject<TObject>( this TObject value )
		{
			if( value == null )
			{
				return null;
			}

			return new JavaHolder( value );
		}

		/// <summary>
		/// The wrapped object, or default when the Java object holds none of that type.
		/// </summary>
		public static TObject ToNetObject<TObject>( this Java.Lang.Object value )
		{
			var holder = value as JavaHolder;

			if( holder != null && holder.Instance is TObject )
			{
				return (TObject) holder.Instance;
			}

			return default( TObject );
		}

		/// <summary>
		/// As ToNetObject, but throws when the Java object holds no object of that type.
		/// </summary>
		public static TObject Cast<TObject>( this Java.Lang.Object value )
		{
			var holder = value as JavaHolder;

			if( holder == null || !(holder.Instance is TObject) )
			{
				throw new System.InvalidCastException( $"The Java object holds no {typeof( TObject ).Name}." );
			}

			return (TObject) holder.Instance;
		}

		private class JavaHolder : Java.Lang.Object
		{
			public JavaHolder( object instance )
			{
				Instance = instance;
			}

			public object Instance { get; }

			public override string ToString()
			{
				return Instance.ToString();
			}
		}
	}
}
