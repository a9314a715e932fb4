// Example: dotnet run --project example -- MODULE [SERIAL]
using System;
using GARTENIA.Interop.Wrapper.GarbageHandler;

// The second argument, when given, is the unlock serial; without it UnLock is never called.
ExampleProvider	oProvider = new ExampleProvider( args.Length > 1 ? args[1] : null );
Garbage			oGarbage;
// args[0] is parsed as the module number, so a missing or non-numeric first argument throws here.
GarbageError	garbageError = oProvider.CreateGarbage( int.Parse( args[0] ), out oGarbage );
Console.WriteLine( "Lock: {0}, {1}", oProvider.Lock, garbageError );

class ExampleProvider: GarbageProvider
{
	public ExampleProvider( string sSerial ) { if( sSerial != null ) UnLock( sSerial ); }
}
