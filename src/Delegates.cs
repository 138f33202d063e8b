/// <summary>
/// Void callback shapes; DelegateIS and IntStringCallback share a signature yet are not
/// interchangeable types.
/// </summary>
delegate void DelegateB(bool b);
delegate void DelegateI(int i);
delegate void DelegateIS(int i, string s);
delegate void DelegateS(string s);
delegate void DelegateSB(string s, bool b);
delegate void DelegateSS(string s1, string s2);
delegate void DelegateV();
delegate void IntStringCallback(int i, string str);
