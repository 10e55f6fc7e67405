/*
 * Two argument-free events that listeners subscribe to for keyboard show and hide.
 */
using System;
namespace lordanex.Services
{
    public interface IKeyboardService
    {
        event EventHandler KeyboardIsShown;

        event EventHandler KeyboardIsHidden;
    }
}
