window.greetingLoaded = true;
