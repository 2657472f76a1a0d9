/*
 * Declares the managed signatures for a COM object that .NET code reaches through this interface's
 * GUID; the runtime carries each call across to the native implementation. None of the members has
 * a body, so all behaviour, all shared state and any required order of calls belong to the COM
 * server. This interface fixes only three things: the slot order, the dispatch IDs and the shape
 * of the data. Strings cross as BSTRs and int and short as 32-bit and 16-bit integers. bool
 * crosses as VARIANT_BOOL, and object returns arrive as VARIANTs that callers must test or cast.
 * PreserveSig is absent, so a failure HRESULT from any member surfaces as an exception instead of
 * a return code.
 */
namespace ValriVia {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this Guid makes a cast of a COM object to IRanCom run QueryInterface for the
    /// GUID, and the cast throws InvalidCastException if the object refuses it. The TypeLibType
    /// value 4288 is 4096+128+64, which are the TypeLibTypeFlags FDispatchable, FNonExtensible and
    /// FDual. No InterfaceType attribute is given, so the runtime treats the interface as dual:
    /// early-bound calls use vtable slots and late-bound callers use the DispIds.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("976F744A-3962-46D7-BB17-46D8D4CCCB86")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    public interface IRanCom {
        
        /// <summary>
        /// Declaration order sets the vtable slots, and this member takes the first slot after the
        /// seven of IUnknown and IDispatch. Inserting, removing or reordering any member shifts
        /// every later slot, and early-bound calls then reach the wrong native method. DispIds run
        /// from 1 to 53 in the same order, and late-bound callers depend on those numbers rather
        /// than on position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ConnectUnsec([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string server, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string username, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string password, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string my_line_name);
        
        /// <summary>
        /// Takes one BSTR and nothing else; unlike Dial2 at DispId 17, nothing in this signature
        /// selects a line.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Dial([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string number);
        
        /// <summary>
        /// Takes the same three BSTR inputs as ConnectUnsec but without my_line_name. A null
        /// managed string marshals as a null BSTR, and this declaration does not fix how the server
        /// treats that.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Connect([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string server, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string username, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string password);
        
        /// <summary>
        /// The runtime checks the native HRESULT and turns a failure code into an exception,
        /// usually COMException. The declared CallInfo return is read from the native method's
        /// trailing out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        CallInfo GetCallInfo([System.Runtime.InteropServices.InAttribute()] int call_id);
        
        /// <summary>
        /// Has no arguments and no result, so a caller's only sign of failure is an exception
        /// raised from a failed HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Disconnect();
        
        /// <summary>
        /// call_id goes by value as a plain 32-bit int, and the managed side does no range check.
        /// Any value, including zero or a negative one, reaches the server unchanged; the same
        /// holds for every other int parameter here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Drop([System.Runtime.InteropServices.InAttribute()] int call_id);
        
        /// <summary>
        /// A bool in a COM interface signature marshals as VARIANT_BOOL by default, and any nonzero
        /// native value comes back as true.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsConnectedToServer();
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsConnectedToPbx();
        
        /// <summary>
        /// MarshalAs Struct on an object return means the native value is a VARIANT, which the
        /// runtime converts according to its VT type. A SAFEARRAY arrives as a managed array, and
        /// an empty VARIANT arrives as null. No element type is fixed here, so callers must check
        /// what they get before casting.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetNewCalls([System.Runtime.InteropServices.InAttribute()] int line_id);
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DialPlan GetDialPlan();
        
        /// <summary>
        /// phone_in has no InAttribute, but a by-value BSTR string is in-only anyway, so anything
        /// the server writes into it is not copied back. The returned BSTR becomes a new managed
        /// string, and the marshaller frees the native copy.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string ToDialable([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string phone_in);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Answer([System.Runtime.InteropServices.InAttribute()] int call_id);
        
        /// <summary>
        /// Hold and Unhold have the same shape but sit at DispIds 13 and 14 in adjacent slots.
        /// Swapping their declarations would make early-bound callers run the opposite operation
        /// with no error.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Hold([System.Runtime.InteropServices.InAttribute()] int call_id);
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Unhold([System.Runtime.InteropServices.InAttribute()] int call_id);
        
        /// <summary>
        /// Phone is capitalised, unlike the other parameters. The casing matters only to C# callers
        /// who use named arguments; vtable marshalling ignores parameter names.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Transfer([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Phone);
        
        /// <summary>
        /// The int comes back through the retval slot. A failure HRESULT throws instead, so a
        /// caller sees a returned value only when the call succeeds.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int OpenLine([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string linename);
        
        /// <summary>
        /// The arguments are positional, with line_id first and the Phone BSTR second.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Dial2([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Phone);
        
        /// <summary>
        /// Returns another VARIANT. GetLineRealNames at DispId 43 and GetLineNames2 at DispId 49
        /// have the same shape, so only the slot or DispId, not the type, decides which one a
        /// caller reaches.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetLineNames();
        
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CloseLine([System.Runtime.InteropServices.InAttribute()] int line_id);
        
        /// <summary>
        /// Takes a call_id and a query BSTR and returns a BSTR. The managed side passes both
        /// strings through untouched, and the server alone decides their format.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetCallInfoStr([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string query);
        
        /// <summary>
        /// Takes no input; the int result is passed through unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int RunTests();
        
        /// <summary>
        /// Has the same shape as GetNewCalls at DispId 9 but its own slot and DispId 22, so the
        /// compiler cannot catch a mix-up between the two.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetCalls([System.Runtime.InteropServices.InAttribute()] int line_id);
        
        /// <summary>
        /// Takes the same line_id input as GetCalls but returns a BSTR instead of a VARIANT, so no
        /// cast is needed on the result.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetCallsStr([System.Runtime.InteropServices.InAttribute()] int line_id);
        
        /// <summary>
        /// Has the same (int, BSTR) shape as Transfer at DispId 15. Because the types match, only
        /// the member chosen decides which native operation runs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Redirect([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Phone);
        
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetACDMode([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] int time);
        
        /// <summary>
        /// PlayOGM and PlayPBXSound both take two ints. The second int is passed as given, with no
        /// check on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PlayOGM([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] int OGM_id);
        
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PlayPBXSound([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] int sound_id);
        
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetClientType([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string type);
        
        /// <summary>
        /// short maps to a 16-bit integer. need_more_clients is an out parameter, so the runtime
        /// passes a pointer and copies the native value back after a successful call.
        /// CheckRegistrationSimple at DispId 51 returns the same type without this extra output.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        short CheckRegistration(out short need_more_clients);
        
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MonitorDigits([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] int mode);
        
        /// <summary>
        /// Takes seven positional ints in which date and time are split into separate fields.
        /// Nothing here checks that they form a real moment, so a value such as month 13 reaches
        /// the server unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetReminder([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] int year, [System.Runtime.InteropServices.InAttribute()] int month, [System.Runtime.InteropServices.InAttribute()] int day, [System.Runtime.InteropServices.InAttribute()] int hour, [System.Runtime.InteropServices.InAttribute()] int minute, [System.Runtime.InteropServices.InAttribute()] int type);
        
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCOS([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] int COS);
        
        /// <summary>
        /// SetMW and ClearMW have the identical (int, BSTR) shape at DispIds 33 and 34, so their
        /// relative order in the declaration must be kept.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetMW([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string number);
        
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearMW([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string number);
        
        /// <summary>
        /// The VARIANT return converts as in GetNewCalls, so it must be tested before casting.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetMWQueueList([System.Runtime.InteropServices.InAttribute()] int line_id);
        
        /// <summary>
        /// Takes four ints in a fixed order: line_id, start_position, entries_count, tenant.
        /// Transposing any two of them still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetSpeedDial([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] int start_position, [System.Runtime.InteropServices.InAttribute()] int entries_count, [System.Runtime.InteropServices.InAttribute()] int tenant);
        
        /// <summary>
        /// The result is marshalled as an ordinary BSTR. Any parsing of its contents is left to the
        /// caller.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetSpeedDialResultXml([System.Runtime.InteropServices.InAttribute()] int request_id);
        
        /// <summary>
        /// number and name are both strings, so swapping them compiles without complaint. The five
        /// arguments must follow the order line_id, position, number, name, tenant.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(38)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetSpeedDial([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] int position, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string number, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [System.Runtime.InteropServices.InAttribute()] int tenant);
        
        /// <summary>
        /// Returns an int, unlike SetACDMode at DispId 25, which returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetACDDelay([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] int delay);
        
        /// <summary>
        /// enable crosses as VARIANT_BOOL, so true becomes the native nonzero value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetACD([System.Runtime.InteropServices.InAttribute()] int line_id, [System.Runtime.InteropServices.InAttribute()] bool enable);
        
        /// <summary>
        /// CallInfo2 is a separate type from the CallInfo returned at DispId 4, so a caller cannot
        /// use the result of one where the other is expected.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        CallInfo2 GetCallInfo2([System.Runtime.InteropServices.InAttribute()] int call_id);
        
        /// <summary>
        /// Both ids are ints, so passing them in the wrong order compiles. call_id comes first and
        /// consultation_call_id second.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CompleteTransfer([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] int consultation_call_id);
        
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetLineRealNames();
        
        /// <summary>
        /// Has the same three-BSTR signature as Connect but its own slot and DispId 44.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ConnectToServerOnly([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string server, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string username, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string password);
        
        /// <summary>
        /// active_call_id comes first and held_call_id second. Both are ints, so swapping them
        /// compiles and passes silently.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SwapHold([System.Runtime.InteropServices.InAttribute()] int active_call_id, [System.Runtime.InteropServices.InAttribute()] int held_call_id);
        
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetupConference([System.Runtime.InteropServices.InAttribute()] int call_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string number);
        
        /// <summary>
        /// Takes two ints, conf_call_id first and consult_call_id second; like CompleteTransfer,
        /// reversing them still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddToConference([System.Runtime.InteropServices.InAttribute()] int conf_call_id, [System.Runtime.InteropServices.InAttribute()] int consult_call_id);
        
        /// <summary>
        /// Takes the same (int, BSTR) shape as SetupConference at DispId 46. Only the DispId and
        /// slot tell the two apart.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PrepareAddToConference([System.Runtime.InteropServices.InAttribute()] int conf_call_id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string number);
        
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetLineNames2();
        
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetCOS([System.Runtime.InteropServices.InAttribute()] int line_id);
        
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        short CheckRegistrationSimple();
        
        /// <summary>
        /// The returned BSTR is converted to a managed string, and the marshaller frees the native
        /// copy.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetVersion();
        
        /// <summary>
        /// This is the last slot. New members must be appended after it with DispId 54 onward, so
        /// that every existing slot and DispId keeps matching the native object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearReminder([System.Runtime.InteropServices.InAttribute()] int line_id);
    }
}
