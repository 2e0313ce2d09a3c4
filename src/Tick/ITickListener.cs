namespace ValleRia.Tick {
	/// <summary>
	/// An object that a tick agent calls on every tick
	/// </summary>
	public interface ITickListener {
		/// <param name="_dt">Seconds since the previous tick</param>
		void Tick(float _dt);
	} // end interface
} // end namespace
